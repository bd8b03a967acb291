/*
 * Registers a 600-capacity excavator that burns fuel gas, cloned from the T2 excavator with its
 * costs, size, mining and animation data, next tier and tier kept. RegisterData builds localized
 * strings, a 180-unit fuel gas tank that emits polluted air at 5 percent, and the ExcavatorProto.
 * It then adds the proto to the database and offers it in the base, T2 and T3 depots.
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

internal class CustomExcavatorT2NaturalGas : IModData
{
    private const string EXCAVATOR_ID_STR = "CustomExcavator_T2_NaturalGas_600Cap";
    private const int CUSTOM_CAPACITY = 600;
    private const int TANK_CAPACITY = 180;
    /// <summary>
    /// 7200 seconds per full tank. The description's 120 minutes is a literal, not computed from
    /// this constant, so the two must be kept in step by hand.
    /// </summary>
    private const int FUEL_DURATION_SECONDS = 7200;
    public void RegisterData(Mafi.Core.Mods.ProtoRegistrator registrator)
    {
        // Get the original T2 excavator proto
        ExcavatorProto p = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorT2);

        // Create new IDs
        DynamicEntityProto.ID newProtoId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR);
        // Yields CustomExcavator_T2_NaturalGas_600Cap_FuelTank, distinct from the vehicle ID.
        DynamicEntityProto.ID tankId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR + "_FuelTank");

        // Create Str with localized name & description
        var strings = Proto.CreateStrFromLocalized(
            newProtoId, 
            Loc.Str(EXCAVATOR_ID_STR + "__name", "燃气高级T2挖掘机", "vehicle name"),
            Loc.Str(EXCAVATOR_ID_STR + "__desc", "T2尺寸车身（可过桥梁），使用燃气燃料!\n" +
                "铲斗容量: " + CUSTOM_CAPACITY + "\n油箱容量: " + TANK_CAPACITY + "L\n续航: " + 120 + "分钟", "vehicle description")
        );

        // Create fuel tank
        FuelTankProto fuelTankProto = new FuelTankProtoBuilder(registrator.PrototypesDb)
            .Start(tankId)
            .SetReserve(5.Minutes())
            .SetProduct(Ids.Products.FuelGas, TANK_CAPACITY.Quantity(), FUEL_DURATION_SECONDS.Seconds())
            .SetWasteProduct(Ids.Products.PollutedAir, 5.Percent())
            .BuildTank();

        // One tick when proto costs are disabled, otherwise 100 seconds.
        Duration enableDuration = registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds();

        // Only the strings, the capacity, the gas tank, the duration and the truck filter differ
        // from the T2 excavator; p.NextTier and p.Tier keep its place in the upgrade chain.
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
                        // A null ProductType means the truck is untyped and accepted; a typed
                        // truck is accepted only for the loose product type.
                        return truck.ProductType == null || truck.ProductType.Value == LooseProductProto.ProductType;
                    },
                    p.Graphics,
                    p.NextTier, // <-- 传递下一个挖掘机的配方
                    p.Tier,
                    maxDiggingOceanDepth: p.MaxMiningOceanDepth
                );

        // Registering first means the depots below receive a proto that already exists in the
        // database.
        registrator.PrototypesDb.Add(newProto);


        // Each GetOrThrow lookup needs that depot's proto to be registered before this runs.
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot).AddBuildableEntity(newProto);
        var depotT2 = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT2);
        var depotT3 = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT3);
        depotT2.AddBuildableEntity(newProto);
        depotT3.AddBuildableEntity(newProto);
    }
}
