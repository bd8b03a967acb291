// Stand-in for the game's API (its Mafi.* assemblies): the ids and costs of the game's own protos
// that the mod reads, and one call that registers those protos with plain placeholder values.
using Mafi.Core;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.PathFinding;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Core.Vehicles.Trucks;
using Mafi.Localization;

namespace Mafi.Base;

public static class Ids {
    public static class Vehicles {
        public static readonly DynamicEntityProto.ID ExcavatorT1 = new("ExcavatorT1");
        public static readonly DynamicEntityProto.ID ExcavatorT2 = new("ExcavatorT2");
        public static readonly DynamicEntityProto.ID ExcavatorT2H = new("ExcavatorT2H");
        public static readonly DynamicEntityProto.ID ExcavatorAmphibious = new("ExcavatorAmphibious");
        public static readonly DynamicEntityProto.ID TruckAmphibious = new("TruckAmphibious");
        public static readonly DynamicEntityProto.ID TruckAmphibiousH = new("TruckAmphibiousH");
        public static readonly DynamicEntityProto.ID TruckT3Loose = new("TruckT3Loose");
        public static readonly DynamicEntityProto.ID TruckT3LooseH = new("TruckT3LooseH");
    }

    public static class Buildings {
        public static readonly Proto.ID VehiclesDepot = new("VehiclesDepot");
        public static readonly Proto.ID VehiclesDepotT2 = new("VehiclesDepotT2");
        public static readonly Proto.ID VehiclesDepotT3 = new("VehiclesDepotT3");
    }

    public static class VehicleGroups {
        public static readonly Proto.ID TrucksT2 = new("TrucksT2");
        public static readonly Proto.ID TrucksT3 = new("TrucksT3");
        public static readonly Proto.ID TrucksAmphibious = new("TrucksAmphibious");
    }

    public static class Products {
        public static readonly ProductProto.ID Diesel = new("Diesel");
        public static readonly ProductProto.ID Hydrogen = new("Hydrogen");
        public static readonly ProductProto.ID FuelGas = new("FuelGas");
        public static readonly ProductProto.ID PollutedAir = new("PollutedAir");
    }
}

public static class Costs {
    public static class Vehicles {
        public static readonly EntityCostsTpl ExcavatorT1 = new("ExcavatorT1");
        public static readonly EntityCostsTpl TruckT1 = new("TruckT1");
        public static readonly EntityCostsTpl TruckAmphibious = new("TruckAmphibious");
    }
}

/// <summary>The game's own protos that the mod reads, with placeholder values.</summary>
public static class GameProtos {
    public static void Register(ProtosDb db) {
        foreach (ProductProto.ID id in new[] { Ids.Products.Diesel, Ids.Products.Hydrogen, Ids.Products.FuelGas,
                     Ids.Products.PollutedAir, new ProductProto.ID("SynfuelLiquid") }) {
            db.Add(new FluidProductProto(id, Strings(id)));
        }
        foreach (Proto.ID id in new[] { Ids.Buildings.VehiclesDepot, Ids.Buildings.VehiclesDepotT2, Ids.Buildings.VehiclesDepotT3 }) {
            db.Add(new VehicleDepotProto(id, Strings(id)));
        }
        foreach (Proto.ID id in new[] { Ids.VehicleGroups.TrucksT2, Ids.VehicleGroups.TrucksT3, Ids.VehicleGroups.TrucksAmphibious }) {
            db.Add(new VehicleGroupProto(id, Strings(id)));
        }

        var drivingData = new DrivingData(0.5.Tiles(), 0.4.Tiles(), 50.Percent(), 0.02.Tiles(), 0.05.Tiles(),
            30.Degrees(), 5.Degrees(), 1.0.ToFix32(), 1.0.Tiles(), 1.0.Tiles());
        var pathFinding = new VehiclePathFindingParams(3.Tiles(), SteepnessPathability.Medium, HeightClearancePathability.Medium, 100.Percent());
        FuelTankProto dieselTank = new FuelTankProtoBuilder(db).Start(new Proto.ID("GameVehicle_FuelTank"))
            .SetProduct(Ids.Products.Diesel, new Quantity(100), 3600.Seconds()).BuildTank();

        foreach (DynamicEntityProto.ID id in new[] { Ids.Vehicles.ExcavatorT1, Ids.Vehicles.ExcavatorT2,
                     Ids.Vehicles.ExcavatorT2H, Ids.Vehicles.ExcavatorAmphibious }) {
            db.Add(new ExcavatorProto(id, Strings(id), new RelTile3f(3, 3, 2), new EntityCosts(id.Value), drivingData,
                null, new Quantity(100), 2.Tiles(), 6.Tiles(), new[] { 1.0.MetersThick() }, null, null, dieselTank,
                pathFinding, new byte[] { 10 }, 100.Seconds(), truck => true, null, Option.None, 1, 2.0.MetersThick()));
        }

        var trucks = new (DynamicEntityProto.ID, Proto.ID, ProductType?)[] {
            (Ids.Vehicles.TruckAmphibious, Ids.VehicleGroups.TrucksAmphibious, null),
            (Ids.Vehicles.TruckAmphibiousH, Ids.VehicleGroups.TrucksAmphibious, null),
            (Ids.Vehicles.TruckT3Loose, Ids.VehicleGroups.TrucksT3, LooseProductProto.ProductType),
            (Ids.Vehicles.TruckT3LooseH, Ids.VehicleGroups.TrucksT3, LooseProductProto.ProductType),
        };
        foreach ((DynamicEntityProto.ID id, Proto.ID groupId, ProductType? productType) in trucks) {
            db.Add(new TruckProto(id, Strings(id), new EntityCosts(id.Value), drivingData, pathFinding,
                new Quantity(100), dieselTank, new byte[] { 10 }, db.GetOrThrow<VehicleGroupProto>(groupId),
                60.Seconds(), Fix32.Half, new AttachmentProto[0], productType));
        }
    }

    private static Proto.Str Strings(Proto.ID id) =>
        Proto.CreateStrFromLocalized(id, LocalizationManager.CreateAlreadyLocalizedStr(id + "__name", id.Value),
            LocalizationManager.CreateAlreadyLocalizedStr(id + "__desc", "(a placeholder of the game's own proto)"));
}
