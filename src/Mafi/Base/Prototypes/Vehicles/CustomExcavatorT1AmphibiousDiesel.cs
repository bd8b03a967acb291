/*
 * Registers an 800-capacity excavator derived from the amphibious excavator, with the T1 excavator
 * costs, a 180-unit diesel tank and tier 1. Unlike a plain loose-product filter, its truck filter
 * also requires the truck to be amphibious. RegisterData builds the fuel tank and passes the
 * amphibious proto's remaining fields through to the ExcavatorProto constructor. It then adds the
 * result to the database and makes it buildable in the base vehicle depot only.
 */
using Mafi;
using Mafi.Base;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Mods;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Core.Vehicles.Trucks;
using System;

namespace Mafi.Base.Prototypes.Vehicles;

internal class CustomExcavatorT1AmphibiousDiesel : IModData
{
    private const int DIG_CAPACITY = 800;
    private const int TANK_CAPACITY = 180;
    /// <summary>
    /// 180 * 30 = 5400 seconds, that is 90 minutes, for a full 180-unit tank.
    /// </summary>
    private const int FUEL_DURATION = 180*30;   //Seconds for full tank
    
    private const string EXCAVATOR_BASE_ID = "CustomExcavator_T1_Amphibious_Diesel_800Capacity";

    public void RegisterData(Mafi.Core.Mods.ProtoRegistrator registrator)
    {
        // Get the original amphibious excavator proto
        ExcavatorProto p = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorAmphibious);

        // Create new IDs
        DynamicEntityProto.ID newProtoId = new DynamicEntityProto.ID(EXCAVATOR_BASE_ID);
        // The tank ID is the base ID plus _FuelTank, so it stays distinct from the vehicle proto
        // ID.
        DynamicEntityProto.ID tankId = new DynamicEntityProto.ID(EXCAVATOR_BASE_ID + "_FuelTank");

        Func<TruckProto, bool> truckPredicate = (TruckProto t) => {
            // Both parts must hold. An untyped truck that is not amphibious is refused, and so is
            // an amphibious truck typed for a non-loose product.
            return (!t.ProductType.HasValue || t.ProductType.Value == LooseProductProto.ProductType) && t.IsAmphibious;
        };

        // Create fuel tank
        FuelTankProto fuelTankProto = new FuelTankProtoBuilder(registrator.PrototypesDb)
            .Start(tankId)
            .SetReserve(5.Minutes())
            .SetProduct(Ids.Products.Diesel, TANK_CAPACITY.Quantity(), FUEL_DURATION.Seconds())
            .SetWasteProduct(Ids.Products.PollutedAir, Percent.Zero)
            .BuildTank();
            
        // One tick when proto costs are disabled, otherwise 100 seconds; it is passed as the
        // unnamed duration argument below.
        Duration enableDuration = registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds();

        // Create new excavator proto from the original parameters, overriding costs, capacity and fuel tank
        ExcavatorProto newProto = new ExcavatorProto(
            newProtoId,  // prototypeId
            p.Strings,  // prototypeStrings
            p.EntitySize,  // entitySize
            Costs.Vehicles.ExcavatorT1.MapToEntityCosts(registrator),  // costs
            p.DrivingData,  // drivingData
            p.RotatingCabinDriverProto,  // rotatingCabinDriver
            DIG_CAPACITY.Quantity(),  // overrideDigCapacity: 800
            p.MinMiningDistance,  // minDistanceForMining
            p.MaxMiningDistance,  // maxDistanceForMining
            p.MinedThicknessByDistance,  // minedThicknessByDistance
            p.MineAnimations,  // mineAnimations
            p.DumpAnimations,  // dumpAnimations
            fuelTankProto.SomeOption<FuelTankProto>(),
            p.PathFindingParams,  // pathFindingParams
            p.DisruptionByDistance,  // disruptionByDistance
            enableDuration,
            truckPredicate,
            p.Graphics,  // graphics
            Option<DrivingEntityProto>.None,  // nextTier
            1,
            p.MaxMiningOceanDepth  // maxMiningOceanDepth
        );

        // Add to prototypes DB
        registrator.PrototypesDb.Add(newProto);

        // Add to vehicle depot
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot).AddBuildableEntity(newProto);
    }
}
