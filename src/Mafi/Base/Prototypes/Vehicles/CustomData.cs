/*
 * Registers an extra excavator prototype cloned from the T2 excavator. RegisterData looks up the
 * T2 proto and builds a new diesel fuel tank under a derived ID. It then passes the original's
 * fields into the ExcavatorProto constructor, replacing only the strings, the 600 dig capacity,
 * the tank, the duration argument and the truck filter. The finished proto goes into the prototype
 * database and is then offered in three vehicle depots.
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
using Mafi.Localization;

namespace Mafi.Base.Prototypes.Vehicles;

internal class CustomData : IModData
{
    /// <summary>
    /// Stem for every ID and key in this class: the proto ID itself, the fuel tank ID with
    /// _FuelTank appended, and the name and description keys with __name and __desc appended.
    /// </summary>
    private const string EXCAVATOR_ID_STR = "CustomExcavator_T2_BaseStats_600Cap";
    private const int CUSTOM_CAPACITY = 600;
    private const int TANK_CAPACITY = 150;
    /// <summary>
    /// Seconds a full tank lasts; the description shows it in minutes by integer division, 6000 /
    /// 60 = 100.
    /// </summary>
    private const int FUEL_DURATION_SECONDS = 6000;

    public void RegisterData(Mafi.Core.Mods.ProtoRegistrator registrator)
    {
        // Get the original T2 excavator proto
        ExcavatorProto orig = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorT2);

        // Create new IDs
        DynamicEntityProto.ID protoId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR);
        DynamicEntityProto.ID tankId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR + "_FuelTank");

        // Create Str with localized name
        var strings = Proto.CreateStrFromLocalized(
            protoId, 
            Loc.Str(EXCAVATOR_ID_STR + "__name", "高级T2挖掘机", "vehicle name"),
            Loc.Str(EXCAVATOR_ID_STR + "__desc", "T2尺寸车身（可过桥梁），拥有超大容量!\n" +
                                     "铲斗容量: " + CUSTOM_CAPACITY + "\n油箱容量: " + TANK_CAPACITY + "L\n续航: " + (FUEL_DURATION_SECONDS / 60) + "分钟", "vehicle description")
        );

        // Create fuel tank
        FuelTankProto fuelTankProto = new FuelTankProtoBuilder(registrator.PrototypesDb)
            .Start(tankId)
            .SetReserve(5.Minutes())
            .SetProduct(Ids.Products.Diesel, TANK_CAPACITY.Quantity(), FUEL_DURATION_SECONDS.Seconds())
            .SetWasteProduct(Ids.Products.PollutedAir, Percent.Zero)
            .BuildTank();

        // Collapses to a single tick when the registrator disables all proto costs, otherwise 100
        // seconds.
        Duration enableDuration = registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds();

        // Create new excavator proto with all original parameters, only override capacity and fuel tank
        var newProto = new ExcavatorProto(
            protoId,
            strings,
            orig.EntitySize,
            orig.Costs,
            orig.DrivingData,
            orig.RotatingCabinDriverProto,
            CUSTOM_CAPACITY.Quantity(),
            orig.MinMiningDistance,
            orig.MaxMiningDistance,
            orig.MinedThicknessByDistance,
            orig.MineAnimations,
            orig.DumpAnimations,
            fuelTankProto.SomeOption<FuelTankProto>(),
            orig.PathFindingParams,
            orig.DisruptionByDistance,
            enableDuration,
            (truck => {
                // A truck qualifies when it has no product type set or its type is the loose
                // product type, so trucks tied to any other product type are refused.
                return !truck.ProductType.HasValue || truck.ProductType.Value == LooseProductProto.ProductType;
            }),
            orig.Graphics,
            orig.NextTier,
            orig.Tier,
            maxDiggingOceanDepth: orig.MaxMiningOceanDepth
        );

        registrator.PrototypesDb.Add(newProto);

        // Add to depots
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot).AddBuildableEntity(newProto);
        // Each depot lookup runs after PrototypesDb.Add, so the new proto is already registered
        // when the base, T2 and T3 depots receive it.
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT2).AddBuildableEntity(newProto);
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT3).AddBuildableEntity(newProto);
    }
}
