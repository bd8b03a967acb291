/*
 * Registers a 600-capacity excavator built from the amphibious excavator prototype, keeping its
 * strings, size, driving, mining, animation and graphics data. It swaps in the T1 excavator costs,
 * a new 150-unit diesel tank, a loose-product truck filter, no next tier and a tier of 1. The
 * proto is added to the database and offered only in the base vehicle depot.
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

internal class CustomExcavatorData : IModData
{
    private const int DIG_CAPACITY = 600;
    private const int TANK_CAPACITY = 150;
    /// <summary>
    /// 600 * 10 = 6000 seconds of running time per full 150-unit tank.
    /// </summary>
    private const int FUEL_DURATION = 600 * 10;
    
    /// <summary>
    /// Also the stem of the fuel tank ID, which appends _FuelTank to keep it distinct from the
    /// vehicle ID.
    /// </summary>
    private const string EXCAVATOR_ID_STR = "CustomExcavator_T1_600Capacity";

    public void RegisterData(Mafi.Core.Mods.ProtoRegistrator registrator)
    {
        // Get the original amphibious excavator proto
        ExcavatorProto p = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorAmphibious);

        // Create new IDs
        DynamicEntityProto.ID newProtoId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR);
        DynamicEntityProto.ID tankId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR + "_FuelTank");

        // Accepts trucks with no product type or with the loose product type; any other product
        // type is refused.
        Func<TruckProto, bool> truckPredicate = (TruckProto t) => {
            return !t.ProductType.HasValue || t.ProductType.Value == LooseProductProto.ProductType;
        };

        // Create fuel tank
        FuelTankProto fuelTankProto = new FuelTankProtoBuilder(registrator.PrototypesDb)
            .Start(tankId)
            .SetReserve(5.Minutes())
            .SetProduct(Ids.Products.Diesel, TANK_CAPACITY.Quantity(), FUEL_DURATION.Seconds())
            .SetWasteProduct(Ids.Products.PollutedAir, Percent.Zero)
            .BuildTank();
            
        // One tick when proto costs are disabled, otherwise 100 seconds.
        Duration enableDuration = registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds();

        // Create new excavator proto from the original parameters, overriding costs, capacity and fuel tank
        ExcavatorProto newProto = new ExcavatorProto(
            newProtoId,  // prototypeId
            p.Strings,  // prototypeStrings
            p.EntitySize,  // entitySize
            Costs.Vehicles.ExcavatorT1.MapToEntityCosts(registrator),  // costs
            p.DrivingData,  // drivingData
            p.RotatingCabinDriverProto,  // rotatingCabinDriver
            DIG_CAPACITY.Quantity(),  // overrideDigCapacity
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
