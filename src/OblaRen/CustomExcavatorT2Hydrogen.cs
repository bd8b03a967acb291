/*
 * Registers a hydrogen-fuelled excavator proto with a 600 bucket, copied from the game's T2
 * hydrogen excavator. RegisterData fetches that base proto and builds a hydrogen tank that has no
 * waste product. It then creates an ExcavatorProto reusing the base's size, costs, driving,
 * mining, animation, graphics, tier and next-tier data, and attaches an inline truck filter. The
 * finished proto is added to the prototype database first and then made buildable in the T1, T2
 * and T3 vehicle depots.
 */
using Mafi;
using Mafi.Base;
using Mafi.Core;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Mods;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Core.Vehicles.Trucks;
using Mafi.Localization;

namespace OblaRen;

/// <summary>
/// Advanced T2 excavator with hydrogen fuel and unique 600 capacity.
/// </summary>
internal class CustomExcavatorT2Hydrogen : IModData {
    private const string EXCAVATOR_ID_STR = "CustomExcavator_T2_Hydrogen_600Cap";
    private const int CUSTOM_CAPACITY = 600;
    private const int TANK_CAPACITY = 200;
    /// <summary>
    /// 7200 seconds is 120 minutes, the range given in the description.
    /// </summary>
    private const int FUEL_DURATION_SECONDS = 7200;

    public void RegisterData(ProtoRegistrator registrator) {
        // GetOrThrow means the T2 hydrogen excavator must be registered before this mod data runs.
        var baseT2Exc = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorT2H);
        var protoId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR);
        // The tank ID is the excavator ID plus "_FuelTank", which keeps it separate from the base
        // tank.
        var tankId = new DynamicEntityProto.ID(EXCAVATOR_ID_STR + "_FuelTank");

        var displayName = Loc.Str("CustomExcavator_T2_Hydrogen_600Cap__name",
            ModTranslation.Get("Advanced T2 Hydrogen Excavator"), "vehicle name");
        var desc = Loc.Str("CustomExcavator_T2_Hydrogen_600Cap__desc",
            ModTranslation.Get("T2 size body (can cross bridges), uses hydrogen fuel, zero emissions!\nBucket capacity: 600\nFuel tank capacity: 200L\nRange: 120 minutes"), "vehicle description");

        var fuelTank = new FuelTankProtoBuilder(registrator.PrototypesDb)
            .Start(tankId)
            .SetReserve(5.Minutes())
            .SetProduct(Ids.Products.Hydrogen, new Quantity(TANK_CAPACITY), FUEL_DURATION_SECONDS.Seconds())
            .SetWasteProduct(null, 0.Percent())
            .BuildTank();

        // A single tick when proto costs are disabled, otherwise 100 seconds.
        var refuelCooldown = registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds();

        var newExc = new ExcavatorProto(
            protoId,
            Proto.CreateStrFromLocalized(protoId, displayName, desc),
            baseT2Exc.EntitySize,
            baseT2Exc.Costs,
            baseT2Exc.DrivingData,
            baseT2Exc.RotatingCabinDriverProto,
            new Quantity(CUSTOM_CAPACITY),
            baseT2Exc.MinMiningDistance,
            baseT2Exc.MaxMiningDistance,
            baseT2Exc.MinedThicknessByDistance,
            baseT2Exc.MineAnimations,
            baseT2Exc.DumpAnimations,
            fuelTank: Option.Some(fuelTank),
            pathFindingParams: baseT2Exc.PathFindingParams,
            disruptionByDistance: baseT2Exc.DisruptionByDistance,
            fuelRefuelCooldown: refuelCooldown,
            mainTransport: truck =>
                (!truck.ProductType.HasValue ||
                 truck.ProductType.Value.Matches(LooseProductProto.ProductType)) &&
                truck.Id != Ids.Vehicles.TruckAmphibious &&
                truck.Id != Ids.Vehicles.TruckAmphibiousH &&
                truck.Id != Ids.Vehicles.TruckT3Loose &&
                truck.Id != Ids.Vehicles.TruckT3LooseH,
            graphics: baseT2Exc.Graphics,
            nextTier: baseT2Exc.NextTier,
            tier: baseT2Exc.Tier,
            maxDiggingOceanDepth: baseT2Exc.MaxMiningOceanDepth
        );

        // The proto must be in the database before the depots list it. Every depot is fetched with
        // GetOrThrow, so all three must exist.
        registrator.PrototypesDb.Add(newExc, overrideExistingProto: false);
        var t1Depot = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot);
        var t2Depot = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT2);
        var t3Depot = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT3);

        t1Depot.AddBuildableEntity(newExc);
        t2Depot.AddBuildableEntity(newExc);
        t3Depot.AddBuildableEntity(newExc);
    }
}
