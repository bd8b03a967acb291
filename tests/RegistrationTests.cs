using System;
using System.Linq;
using Mafi.Base;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Xunit;

namespace OblaRenTests;

public class RegistrationTests {
    /// <summary>Does the game's part: its own protos, then the mod's registration.</summary>
    internal static ProtosDb RegisterMod(bool disableAllProtoCosts = false) {
        var db = new ProtosDb();
        GameProtos.Register(db);
        var mod = new OblaRen.OblaRen(new ModManifest(AppContext.BaseDirectory));
        mod.RegisterPrototypes(new ProtoRegistrator(db, disableAllProtoCosts));
        return db;
    }

    private static string[] DepotsOffering(ProtosDb db, string vehicleId) =>
        db.All<VehicleDepotProto>().Where(d => d.BuildableEntities.Any(e => e.Id.Value == vehicleId))
            .Select(d => d.Id.Value).ToArray();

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
        AssertVehicle(db, "CustomExcavator_T1_600Capacity", 600, "Diesel", 150, "VehiclesDepot");
        AssertVehicle(db, "T2000Truck", 2000, "Diesel", 50, all);
        AssertVehicle(db, "CustomExcavator_T2_Hydrogen_600Cap", 600, "Hydrogen", 200, all);
        AssertVehicle(db, "T2lr", 800, "FuelGas", 36, all);
    }
}
