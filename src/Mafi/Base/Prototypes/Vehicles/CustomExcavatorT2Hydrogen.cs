/*
 * Registers a hydrogen-fuelled 600-capacity excavator cloned from the T2 hydrogen excavator,
 * keeping its costs, size, mining and animation data, next tier and tier. RegisterData creates a
 * localized name and description, a 200-unit hydrogen tank whose waste product is null at zero
 * percent, and the proto itself. It then adds the proto to the database and makes it buildable in
 * the base, T2 and T3 depots, with the depot lookups coming after the Add call.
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

internal class CustomExcavatorT2Hydrogen : IModData
{
    private const string EXCAVATOR_ID_STR = "CustomExcavator_T2_Hydrogen_600Cap";
    private const int CUSTOM_CAPACITY = 600;
    private const int TANK_CAPACITY = 200;
    /// <summary>
    /// 7200 / 60 = 120 minutes. The description writes 120 as a literal instead of deriving it, so
    /// changing this value leaves the text unchanged.
    /// </summary>
    private const int FUEL_DURATION_SECONDS = 7200; // 120 min for T2 range
    public void RegisterData(Mafi.Core.Mods.ProtoRegistrator registrator)
    {
        // Get the original T2 hydrogen excavator proto
        ExcavatorProto p = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorT2H);

        // Create new IDs
        DynamicEntityProto.ID newProtoId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR);
        // Yields CustomExcavator_T2_Hydrogen_600Cap_FuelTank, separate from the vehicle ID and
        // from the other variants' tanks.
        DynamicEntityProto.ID tankId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR + "_FuelTank");

        // Create Str with localized name & description
        var strings = Proto.CreateStrFromLocalized(
            newProtoId, 
            Loc.Str(EXCAVATOR_ID_STR + "__name", "氢气高级T2挖掘机", "vehicle name"),
            Loc.Str(EXCAVATOR_ID_STR + "__desc", "T2尺寸车身（可过桥梁），使用氢气燃料，零排放!\n" +
                "铲斗容量: " + CUSTOM_CAPACITY + "\n油箱容量: " + TANK_CAPACITY + "L\n续航: " + 120 + "分钟", "vehicle description")
        );

        // Create fuel tank
        FuelTankProto fuelTankProto = new FuelTankProtoBuilder(registrator.PrototypesDb)
            .Start(tankId)
            .SetReserve(5.Minutes())
            .SetProduct(Ids.Products.Hydrogen, TANK_CAPACITY.Quantity(), FUEL_DURATION_SECONDS.Seconds())
            .SetWasteProduct(null, Percent.Zero)
            .BuildTank();

        // One tick when proto costs are disabled, otherwise 100 seconds.
        Duration enableDuration = registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds();

        // Every argument after the tank, except the duration and the truck filter, comes from p.
        // The upgrade chain and tier therefore match the hydrogen T2 excavator, and the named
        // maxDiggingOceanDepth argument carries its ocean depth.
        var newProto = new ExcavatorProto(
                    newProtoId,
                    strings,
                    p.EntitySize,
                    p.Costs,
                    p.DrivingData,
                    p.RotatingCabinDriverProto,
                    CUSTOM_CAPACITY.Quantity(),
                    p.MinMiningDistance,
                    p.MaxMiningDistance,
                    p.MinedThicknessByDistance,
                    p.MineAnimations,
                    p.DumpAnimations,
                    fuelTankProto.SomeOption<FuelTankProto>(),
                    p.PathFindingParams,
                    p.DisruptionByDistance,
                    enableDuration,
                    (TruckProto truck) =>
                    {
                        // Comparing the nullable ProductType with null is the same test as
                        // !HasValue: untyped trucks and loose-product trucks qualify, and others
                        // do not.
                        return truck.ProductType == null || truck.ProductType.Value == LooseProductProto.ProductType;
                    },
                    p.Graphics,
                    p.NextTier, // <-- 传递下一个挖掘机的配方
                    p.Tier,
                    maxDiggingOceanDepth: p.MaxMiningOceanDepth
                );

        // The proto must be in the database before the depots below are given it.
        registrator.PrototypesDb.Add(newProto);

        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot).AddBuildableEntity(newProto);
        var depotT2 = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT2);
        var depotT3 = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT3);
        // With the base depot call above, the new proto ends up offered in three depots in total.
        depotT2.AddBuildableEntity(newProto);
        depotT3.AddBuildableEntity(newProto);
    }
}
