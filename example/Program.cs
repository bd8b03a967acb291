// Does the game's part: loads the mod, registers its vehicles and prints what the depots offer.
// Usage: dotnet run --project example -- [culture id, such as zh-CN; default en-US]
using Mafi;
using Mafi.Base;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Core.Vehicles.Trucks;
using Mafi.Localization;

// With no argument the culture is en-US. It is set before any proto is created, so every string
// made afterwards is created under it.
LocalizationManager.CurrentLangInfo = new LangInfo(args.Length > 0 ? args[0] : "en-US");
var db = new ProtosDb();
// The game's own protos go in first, because the depot lookups below fetch them from the same
// database with GetOrThrow, which throws when an id is absent or has another type.
GameProtos.Register(db);

// The mod's root is the folder its assembly was loaded from. The ! asserts that GetDirectoryName
// returned a path and not null.
string modRoot = Path.GetDirectoryName(typeof(OblaRen.OblaRen).Assembly.Location)!;
IMod mod = new OblaRen.OblaRen(new ModManifest(modRoot));
// Prototypes are registered before Initialize is called, and costs stay enabled because
// disableAllProtoCosts is false.
mod.RegisterPrototypes(new ProtoRegistrator(db, disableAllProtoCosts: false));
mod.Initialize(new DependencyResolver(), gameWasLoaded: false);

// The three depot tiers are printed in this order. If a depot proto is missing, GetOrThrow throws
// and the run ends there.
foreach (Proto.ID depotId in new[] { Ids.Buildings.VehiclesDepot, Ids.Buildings.VehiclesDepotT2, Ids.Buildings.VehiclesDepotT3 }) {
    VehicleDepotProto depot = db.GetOrThrow<VehicleDepotProto>(depotId);
    Console.WriteLine($"== {depot.Id} offers {depot.BuildableEntities.Count} vehicles");
    foreach (DrivingEntityProto vehicle in depot.BuildableEntities) {
        Console.WriteLine($"- {vehicle.Id}: {vehicle.Strings.Name}");
        // Continuation lines of a description get the same four-space indent, so "a\nb" prints as
        // "    a" on one line and "    b" on the next.
        Console.WriteLine("    " + vehicle.Strings.DescShort.ToString().Replace("\n", "\n    "));
        Console.WriteLine($"    capacity: {vehicle.Capacity}");
        if (vehicle.FuelTank.HasValue) {
            FuelTankProto tank = vehicle.FuelTank.Value;
            // When the tank has no waste product, the line reads "waste none".
            string waste = tank.WasteProduct.HasValue ? $"{tank.WasteProduct.Value.Id} at {tank.WasteRatio}" : "none";
            Console.WriteLine($"    fuel tank: {tank.Capacity} {tank.Product.Id} for {tank.Duration}, reserve {tank.Reserve}, waste {waste}");
        }
        if (vehicle is TruckProto truck) {
            Console.WriteLine($"    build duration: {truck.DurationToBuild}");
        }
        else if (vehicle is ExcavatorProto excavator) {
            Console.WriteLine($"    build duration (refuel cooldown): {excavator.FuelRefuelCooldown}");
            // Every truck proto in the database is tested with the excavator's MainTransport, and
            // only the ids that pass are listed.
            var loaded = db.All<TruckProto>().Where(excavator.MainTransport).Select(t => t.Id.ToString());
            Console.WriteLine($"    loads trucks: {string.Join(", ", loaded)}");
        }
    }
    // A blank line separates one depot's listing from the next.
    Console.WriteLine();
}
