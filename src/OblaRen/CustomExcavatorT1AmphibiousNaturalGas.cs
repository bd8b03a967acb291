/*
 * Registers one extra excavator prototype based on the game's amphibious excavator. RegisterData
 * looks up that base proto and builds a natural-gas fuel tank proto. It then creates an
 * ExcavatorProto that copies the base's size, driving, mining, animation, graphics and ocean-depth
 * data, but sets its own bucket size, T1 costs, tank, tier and truck filter. Finally it adds the
 * proto to the prototype database and to all three vehicle depots, with IsCompatibleTruck serving
 * as the filter for trucks that may be loaded.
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
/// Amphibious T1 excavator using natural gas fuel.
/// Larger bucket (800), range of 90 minutes.
/// </summary>
internal class CustomExcavatorT1AmphibiousNaturalGas : IModData {
    private const int DIG_CAPACITY = 800;
    private const int TANK_CAPACITY = 180;
    /// <summary>
    /// Seconds a full tank lasts: 5400 s is 90 minutes, the range stated in the description.
    /// </summary>
    private const int FUEL_DURATION = 5400;
    /// <summary>
    /// Used as the proto ID and, with "_FuelTank" appended, as the tank's ID, so both stay distinct
    /// from the base excavator's IDs.
    /// </summary>
    private const string EXCAVATOR_BASE_ID = "CustomExcavator_T1_Amphibious_NaturalGas_800Capacity";

    public void RegisterData(ProtoRegistrator registrator) {
        // Fetched with GetOrThrow, so the base amphibious excavator must already be registered
        // when this runs.
        var baseExc = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorAmphibious);

        var protoId = new DynamicEntityProto.ID(EXCAVATOR_BASE_ID);
        var tankId = new DynamicEntityProto.ID(EXCAVATOR_BASE_ID + "_FuelTank");

        var fuelTank = new FuelTankProtoBuilder(registrator.PrototypesDb)
            .Start(tankId)
            .SetReserve(5.Minutes())
            .SetProduct(Ids.Products.FuelGas, new Quantity(TANK_CAPACITY), FUEL_DURATION.Seconds())
            .SetWasteProduct(Ids.Products.PollutedAir, 5.Percent())
            .BuildTank();

        // The refuel cooldown drops to a single tick when the registrator disables proto costs,
        // and is 100 seconds otherwise.
        var refuelCooldown = registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds();

        var newExc = new ExcavatorProto(
            protoId,
            Proto.CreateStrFromLocalized(protoId,
                Loc.Str("CustomExcavator_T1_Amphibious_NaturalGas_800Capacity__name",
                    ModTranslation.Get("Amphibious Natural Gas Excavator"), "vehicle name"),
                Loc.Str("CustomExcavator_T1_Amphibious_NaturalGas_800Capacity__desc",
                    ModTranslation.Get("Amphibious excavator using natural gas fuel!\nBucket capacity: 800\nFuel tank capacity: 180L\nRange: 90 minutes"), "vehicle description")),
            baseExc.EntitySize,
            Mafi.Base.Costs.Vehicles.ExcavatorT1.MapToEntityCosts(registrator),
            baseExc.DrivingData,
            baseExc.RotatingCabinDriverProto,
            new Quantity(DIG_CAPACITY),
            baseExc.MinMiningDistance,
            baseExc.MaxMiningDistance,
            baseExc.MinedThicknessByDistance,
            baseExc.MineAnimations,
            baseExc.DumpAnimations,
            fuelTank:               Option.Some(fuelTank),
            pathFindingParams:      baseExc.PathFindingParams,
            disruptionByDistance:   baseExc.DisruptionByDistance,
            fuelRefuelCooldown:     refuelCooldown,
            mainTransport:          IsCompatibleTruck,
            graphics:               baseExc.Graphics,
            nextTier:               Option<DrivingEntityProto>.None,
            tier:                   1,
            maxDiggingOceanDepth:   baseExc.MaxMiningOceanDepth);

        // Added before the depots are fetched. Each depot lookup uses GetOrThrow, so all three
        // depots must exist for the excavator to become buildable in any of them.
        registrator.PrototypesDb.Add(newExc, overrideExistingProto: false);
        var t1Depot = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot);
        var t2Depot = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT2);
        var t3Depot = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT3);

        t1Depot.AddBuildableEntity(newExc);
        t2Depot.AddBuildableEntity(newExc);
        t3Depot.AddBuildableEntity(newExc);
    }

    /// <summary>
    /// Rejects any truck whose product type is set and is not loose. Otherwise it accepts every
    /// amphibious truck, and a non-amphibious truck only if its ID string equals one of the seven
    /// listed names. For example, a non-amphibious "T2000Truck" with no product type passes, while
    /// an unlisted non-amphibious loose truck fails.
    /// </summary>
    static bool IsCompatibleTruck(TruckProto t) {
        if (t.ProductType.HasValue && !t.ProductType.Value.Matches(LooseProductProto.ProductType)) return false;
        if (t.IsAmphibious) return true;
        string id = t.Id.ToString();
        return id is "T2000Truck" or "TruckBase_Legacy" or "T2000Truck3" or "T2000TruckHydrogen" or "T2000TruckAmphibiousHydrogen" or "T2Lookalike_T3Truck" or "T2lr";
    }
}
