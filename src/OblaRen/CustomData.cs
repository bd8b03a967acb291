using Mafi;
using Mafi.Base;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Mods;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Localization;

namespace OblaRen
{
    /// <summary>
    /// Registers one extra excavator prototype, its fuel tank, and makes it buildable at the
    /// vehicle depots.
    /// </summary>
    class CustomData : IModData
    {
        /// <summary>
        /// Order matters: the base proto is read first, the new proto is added to the database, and
        /// only then is it attached to the depots.
        /// </summary>
        public void RegisterData(ProtoRegistrator registrator)
        {
            // GetOrThrow fails registration outright if the standard T2 excavator is absent, since
            // most of the new proto's traits are copied from it.
            var excavatorT2Base = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorT2);
            // These IDs must stay unique in the prototype database; the tank ID reuses the
            // excavator ID with a suffix so the two stay paired.
            var customExcavatorID = new DynamicEntityProto.ID("CustomExcavator_T2_BaseStats_600Cap");
            var customTankID = new DynamicEntityProto.ID("CustomExcavator_T2_BaseStats_600Cap_FuelTank");

            // The description text is fixed: it repeats the 600 bucket and 150 tank values and a
            // 100 minute range, which is the 6000 second fuel duration (6000 / 60 = 100). Change
            // these numbers together with the values below.
            var customExcavatorString = Proto.CreateStrFromLocalized(customExcavatorID,
                // Localized string for the vehicle name
                Loc.Str("CustomExcavator_T2_BaseStats_600Cap__name", ModTranslation.Get("Advanced T2 Excavator"),
                    "vehicle name"),
                // Localized string for the vehicle description
                Loc.Str("CustomExcavator_T2_BaseStats_600Cap__desc",
                    ModTranslation.Get("T2 size body (can cross bridges), with extra large capacity!\n"
                        + "Bucket capacity: 600\nTank capacity: 150L\nRange: " + 100 + " minutes"),
                    "vehicle description"));


            // The tank must be built before the excavator proto, which takes it as an Option
            // value.
            var customExcavatorFuelTank =
                new FuelTankProtoBuilder(registrator.PrototypesDb)
                .Start(customTankID)
                // TANK CAPACITY: amount of supplied product to be consumed.
                .SetProduct(Ids.Products.Diesel, new Quantity(150),
                            // FUEL DURATION.
                            6000.Seconds())
                // RESERVE DURATION.
                .SetReserve(5.Minutes())
                // WASTE PRODUCT AND CONVERT %.
                .SetWasteProduct(Ids.Products.PollutedAir, 0.Percent())
                // Return the result as a "FuelTank".
                .BuildTank();

            /*
             * Setting the Ore-Thickness, protos and carry-capacity for our custom excavator.
             */

            // Time to complete mining.
            var operationDelay = registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds();

            // Here we are setting our own values using the values from the tier 2 excavator.
            var minedThicknessByDistance = excavatorT2Base.MinedThicknessByDistance;

            // Creating the prototype ready to be added.
            var excavatorT2Custom600 = new ExcavatorProto(customExcavatorID, customExcavatorString,
            // Mostly static "Entity Size" to use the models specifications. Entity size should generally not be adjusted.
            excavatorT2Base.EntitySize,
            // Mostly static "Entity Costs" to use tier 2 building prices.
            excavatorT2Base.Costs,
            // Mostly static "Driving Data" to use the base vehicle's speed/motion data.
            excavatorT2Base.DrivingData,
            // Mostly static "Rotating cabin Proto" to make sure the animations stay intact.
            excavatorT2Base.RotatingCabinDriverProto,
            // Custom "Bucket Volume".
            new Quantity(600),
            // Mostly static "Mining Distance" settings.
            excavatorT2Base.MinMiningDistance, excavatorT2Base.MaxMiningDistance,
            // Mostly static "Mining Materials" settings. Which mining layers can be moved and how big they are.
            minedThicknessByDistance,
            // Mostly static "Mining Animations" settings.
            excavatorT2Base.MineAnimations, excavatorT2Base.DumpAnimations,
            // Custom "Fuel Tank" value. Defines the tank capacity.
            Option<FuelTankProto>.Some(customExcavatorFuelTank),
            // Mostly static path-finding data.
            excavatorT2Base.PathFindingParams,
            // Mostly static "Disruption By Distance".
            excavatorT2Base.DisruptionByDistance,
            // Set operation delay, related to "operationDelay" variable.
            operationDelay,
            // "IsDumpTarget" Static setting defines what trucks can get loaded by this vehicle.
                (truck) => (!truck.ProductType.HasValue || truck.ProductType.Value.Matches(LooseProductProto.ProductType))
                    && truck.Id != Ids.Vehicles.TruckAmphibious && truck.Id != Ids.Vehicles.TruckAmphibiousH && truck.Id != Ids.Vehicles.TruckT3Loose
                    && truck.Id != Ids.Vehicles.TruckT3LooseH,
            // Mostly static: Graphics data we are using is the same vehicle that we clone the prototype from.
            excavatorT2Base.Graphics,
            // Mostly static: Upgrade defines what next researched vehicle can swap this one.
            excavatorT2Base.NextTier,
            excavatorT2Base.Tier,
            // Mostly static: maximum ocean depth for mining, taken from the base vehicle.
            excavatorT2Base.MaxMiningOceanDepth);

            // Adding the prototype to the game database.
            registrator.PrototypesDb.Add(excavatorT2Custom600);

            // The excavator is added to all three depot tiers, so it can be built from the first
            // depot onward; a depot left out of this list will not offer it.
            var t1Depot = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot);
            var t2Depot = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT2);
            var t3Depot = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT3);

            t1Depot.AddBuildableEntity(excavatorT2Custom600);
            t2Depot.AddBuildableEntity(excavatorT2Custom600);
            t3Depot.AddBuildableEntity(excavatorT2Custom600);
        }
    }
}
