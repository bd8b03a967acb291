/*
 * Checks what the mod's prototype registration puts into a prototype database that is filled the
 * way the game fills it: the game's own protos first, then the mod's. Each test calls RegisterMod,
 * which builds a new ProtosDb, so no state is shared between tests. The helpers look vehicles up
 * by ID and compare their capacity, fuel product, tank size and the depots that list them, or run
 * an excavator's MainTransport predicate on a truck.
 */
using System;
using System.Linq;
using Mafi;
using Mafi.Base;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Core.Vehicles.Trucks;
using Xunit;

namespace OblaRenTests;

public class RegistrationTests {
    /// <summary>Does the game's part: its own protos, then the mod's registration.</summary>
    internal static ProtosDb RegisterMod(bool disableAllProtoCosts = false) {
        var db = new ProtosDb();
        // The game's protos go in first so that the mod registers into a database that already
        // holds them, in the same order the game uses.
        GameProtos.Register(db);
        // The manifest root is the test output directory; TranslationTests shows that a
        // translations folder is read from under this root.
        var mod = new OblaRen.OblaRen(new ModManifest(AppContext.BaseDirectory));
        mod.RegisterPrototypes(new ProtoRegistrator(db, disableAllProtoCosts));
        return db;
    }

    /// <summary>
    /// Gives the IDs of every depot whose BuildableEntities contains the vehicle, in the order
    /// db.All yields the depots, or an empty array if no depot offers it.
    /// </summary>
    private static string[] DepotsOffering(ProtosDb db, string vehicleId) =>
        db.All<VehicleDepotProto>().Where(d => d.BuildableEntities.Any(e => e.Id.Value == vehicleId))
            .Select(d => d.Id.Value).ToArray();

    /// <summary>
    /// FuelTank.Value assumes the vehicle has a tank. Assert.Equal on arrays also checks order, so
    /// the expected depots must be listed in the order DepotsOffering returns them.
    /// </summary>
    private static void AssertVehicle(ProtosDb db, string id, int capacity, string fuel, int tankSize, params string[] depots) {
        var vehicle = db.GetOrThrow<DrivingEntityProto>(new Proto.ID(id));
        Assert.Equal(capacity, vehicle.Capacity.Value);
        Assert.Equal(fuel, vehicle.FuelTank.Value.Product.Id.Value);
        Assert.Equal(tankSize, vehicle.FuelTank.Value.Capacity.Value);
        Assert.Equal(depots, DepotsOffering(db, id));
    }

    [Fact]
    public void RegisterPrototypes_AddsVehiclesOfferedAtTheirDepots() {
        ProtosDb db = RegisterMod();
        string[] all = { "VehiclesDepot", "VehiclesDepotT2", "VehiclesDepotT3" };
        // This excavator is offered only at the first-tier depot, while most other vehicles here
        // are expected at all three.
        AssertVehicle(db, "CustomExcavator_T1_600Capacity", 600, "Diesel", 150, "VehiclesDepot");
        AssertVehicle(db, "T2000Truck", 2000, "Diesel", 50, all);
        AssertVehicle(db, "CustomExcavator_T2_Hydrogen_600Cap", 600, "Hydrogen", 200, all);
        AssertVehicle(db, "T2lr", 800, "FuelGas", 36, all);
        AssertVehicle(db, "CustomExcavator_T1_Amphibious_NaturalGas_800Capacity", 800, "FuelGas", 180, all);
        AssertVehicle(db, "CustomExcavator_T1_Synfuel_700Capacity", 700, "SynfuelLiquid", 160, "VehiclesDepot");
        AssertVehicle(db, "TruckBase_Legacy", 180, "Diesel", 25, "VehiclesDepot");
        // The legacy truck is offered only at the first depot but belongs to the TrucksT3 vehicle
        // group.
        Assert.Equal("TrucksT3", db.GetOrThrow<TruckProto>(new Proto.ID("TruckBase_Legacy")).VehicleGroup.Id.Value);
    }

    /// <summary>
    /// Throws if either ID is not registered, so a misspelled ID fails the test instead of giving
    /// false.
    /// </summary>
    private static bool Loads(ProtosDb db, string excavatorId, string truckId) =>
        db.GetOrThrow<ExcavatorProto>(new Proto.ID(excavatorId)).MainTransport(db.GetOrThrow<TruckProto>(new Proto.ID(truckId)));

    [Fact]
    public void Excavators_LoadTheTrucksOfTheirKind() {
        ProtosDb db = RegisterMod();
        const string NATURAL_GAS = "CustomExcavator_T1_Amphibious_NaturalGas_800Capacity";
        Assert.True(Loads(db, NATURAL_GAS, "TruckAmphibiousH"));
        Assert.True(Loads(db, NATURAL_GAS, "T2000Truck"));
        Assert.True(Loads(db, NATURAL_GAS, "TruckBase_Legacy"));
        // The natural-gas excavator loads the amphibious, T2000 and legacy trucks, but not the
        // loose T3 truck.
        Assert.False(Loads(db, NATURAL_GAS, "TruckT3Loose"));

        const string DIESEL = "CustomExcavator_T1_Amphibious_Diesel_800Capacity";
        Assert.True(Loads(db, DIESEL, "TruckAmphibious"));
        Assert.True(Loads(db, DIESEL, "T2lr"));
        Assert.False(Loads(db, DIESEL, "T2000Truck"));

        foreach (string t2 in new[] { "CustomExcavator_T2_BaseStats_600Cap", "CustomExcavator_T2_NaturalGas_600Cap", "CustomExcavator_T2_Hydrogen_600Cap" }) {
            Assert.True(Loads(db, t2, "T2000Truck"));
            foreach (string excluded in new[] { "TruckAmphibious", "TruckAmphibiousH", "TruckT3Loose", "TruckT3LooseH" }) {
                // The message names the excavator and truck pair that failed.
                Assert.False(Loads(db, t2, excluded), $"{t2} loads {excluded}");
            }
        }
    }

    [Fact]
    public void TruckFuelTanks_OnlyDieselGivesPollutedAir() {
        ProtosDb db = RegisterMod();
        FuelTankProto Tank(string id) => db.GetOrThrow<TruckProto>(new Proto.ID(id)).FuelTank.Value;
        // The diesel T2000 tank yields PollutedAir, while the gas (T2000Truck3) and hydrogen tanks
        // have no waste product.
        Assert.Equal("PollutedAir", Tank("T2000Truck").WasteProduct.Value.Id.Value);
        Assert.False(Tank("T2000Truck3").WasteProduct.HasValue);
        Assert.Equal("FuelGas", Tank("T2000Truck3").Product.Id.Value);
        Assert.False(Tank("T2000TruckHydrogen").WasteProduct.HasValue);
    }

    [Fact]
    public void DisableAllProtoCosts_MakesExcavatorCooldownOneTick() {
        var id = new Proto.ID("CustomExcavator_T2_BaseStats_600Cap");
        // The flag is passed at registration, so two separate databases are built: with costs
        // disabled the cooldown is one tick, and otherwise it is 100 seconds.
        Assert.Equal(Duration.OneTick, RegisterMod(disableAllProtoCosts: true).GetOrThrow<ExcavatorProto>(id).FuelRefuelCooldown);
        Assert.Equal(100.Seconds(), RegisterMod().GetOrThrow<ExcavatorProto>(id).FuelRefuelCooldown);
    }
}
