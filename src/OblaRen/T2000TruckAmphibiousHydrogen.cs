/*
 * Defines an extra amphibious truck that burns hydrogen and makes it buildable in all three
 * vehicle depot tiers. The constructor creates the localized description first. RegisterData then
 * calls CreateAmphibiousTruck, which runs the stock truck builder chain and takes its fuel tank as
 * a callback from CreateFuelTank. RegisterData finally adds the finished prototype to each depot.
 * The description field is the only state carried from the constructor into the builder chain.
 */
using System;
using Mafi;
using Mafi.Core;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Factory;
using Mafi.Core.Mods;
using Mafi.Core.PathFinding;
using Mafi.Core.Products;
using Mafi.Core.Vehicles;
using Mafi.Core.Vehicles.Trucks;
using Mafi.Localization;

namespace OblaRen;

internal class T2000TruckAmphibiousHydrogen : IModData
{
    /// <summary>
    /// Passed to SetTransferDurationScale as 0.5, where the other truck in this mod uses a quarter.
    /// </summary>
    private static readonly Fix32 DURATION_SCALE_T2 = Fix32.Half;

    /// <summary>
    /// Handed to SetCapacity; the description text states 2000 on its own, so a change here does
    /// not reach that text.
    /// </summary>
    private const int AMPHIBIOUS_CAPACITY = 2000;

    /// <summary>
    /// Tank size in product units, paired in CreateAmphibiousTruck with a 3-minute reserve and a
    /// 120-minute base duration.
    /// </summary>
    private const int AMPHIBIOUS_FUEL_TANK = 80;

    /// <summary>
    /// Set in the constructor and only read by the builder chain, so it already holds its value
    /// when RegisterData runs.
    /// </summary>
    private LocStr ampDesc;

    public void RegisterData(ProtoRegistrator registrator)
    {
        TruckProtoBuilder truckProtoBuilder = registrator.TruckProtoBuilder;
        TruckProto t = CreateAmphibiousTruck(truckProtoBuilder, registrator);
        // GetOrThrow throws if a depot prototype is not registered, so this must run after the
        // base depots exist; the same prototype instance is added to all three tiers.
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Mafi.Base.Ids.Buildings.VehiclesDepot).AddBuildableEntity(t);
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Mafi.Base.Ids.Buildings.VehiclesDepotT2).AddBuildableEntity(t);
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Mafi.Base.Ids.Buildings.VehiclesDepotT3).AddBuildableEntity(t);
    }

    /// <summary>
    /// Captures every argument in a closure so the truck builder can take a tank factory instead of
    /// a finished tank; here it is called with reserve 3 minutes, tank 80 and duration 120 minutes.
    /// </summary>
    private Func<FuelTankProtoBuilder, FuelTankProto> CreateFuelTank(DynamicEntityProto.ID vehicleId, Duration reserve, Mafi.Core.Products.ProductProto.ID fuelProductId, Quantity tankSize, Duration baseDuration)
    {
        return (tb) => tb.Start(vehicleId)
            .SetReserve(reserve)
            .SetProduct(fuelProductId, tankSize, baseDuration)
            .BuildTank();
    }

    private TruckProto CreateAmphibiousTruck(TruckProtoBuilder builder, ProtoRegistrator registrator)
    {
        // This string must match the one in the constructor so the description key
        // T2000TruckAmphibiousHydrogen__desc lines up; it also prefixes the three attachment IDs.
        var id = new DynamicEntityProto.ID("T2000TruckAmphibiousHydrogen");
        // Puts the truck in the base amphibious group, throwing if that group is not registered.
        var group = registrator.PrototypesDb.GetOrThrow<VehicleGroupProto>(Mafi.Base.Ids.VehicleGroups.TrucksAmphibious);
        var fuelTank = CreateFuelTank(id, 3.Minutes(), Mafi.Base.Ids.Products.Hydrogen, new Quantity(AMPHIBIOUS_FUEL_TANK), 120.Minutes());
        // BuildAndAdd returns the prototype that RegisterData hands to the depots. The attachments
        // are a tank limited to fluid products, a flat bed limited to countable products and a
        // dump with no filter. Each attachment ID is the truck ID plus a suffix such as
        // _AttachmentTank.
        return builder.Start("氢气两栖超级运载矿车", id).SetVehicleGroup(group)
            .Description(ampDesc)
            .SetCosts(Mafi.Base.Costs.Vehicles.TruckAmphibious)
            .SetDurationToBuild(120.Seconds())
            .SetCapacity(AMPHIBIOUS_CAPACITY)
            .SetTransferDurationScale(DURATION_SCALE_T2)
            .SetDumpingDistance(3.Tiles(), 8.Tiles())
            .SetSizeInMeters(11.0, 8.5, 4.0)
            .SetWheelDiameter(Mafi.RelTile1f.Zero)
            .SetPrefabPath("Assets/Base/Vehicles/TruckAmp/TruckBaseDiesel.prefab")
            .SetCustomIconPath("Assets/EVVANOR_dx/Icons/13.png")
            .SetDrivingData(new DrivingData(0.6.Tiles(), 0.5.Tiles(), 50.Percent(), 0.025.Tiles(), 0.05.Tiles(), 8.Degrees(), 1.Degrees(), 2.5.ToFix32(), Mafi.RelTile1f.Zero, Mafi.RelTile1f.Zero, default(Fix32), default(Mafi.RelTile1f)))
            .SetPathFindingParams(new VehiclePathFindingParams(5.Tiles(), SteepnessPathability.Pathable40, HeightClearancePathability.Pathable40, 100.Percent(), Mafi.Core.Roads.RoadLaneType.HighSpeed, 1.8.MetersThick()))
            .SetDisruptionByDistance(0, 0, 32)
            .SetTerrainContactPointsOffsets(new RelTile2f(1.75.ToFix32(), 2), new RelTile2f(1.75.ToFix32(), 2))
            .SetDumpedThicknessByDistanceMeters(1.5f, 1.2f, 0.6f, 0.4f)
            .SetTracksParameters("TrackLeft", "TrackRight", 5.6.Meters(), 6.5.Meters())
            .SetFuelTank(fuelTank)
            .AddDustSource(new DynamicEntityDustParticlesSpec("Assets/Base/Vehicles/Dust/VehicleDustParticleSystem.prefab", 1.5f, default(Mafi.RelTile3f), 50f, 0.3.Tiles(), 0f))
            .SetEngineSound("Assets/Base/Vehicles/ModularTruck/Audio/Engine.prefab")
            .AddAttachment(new TankAttachmentProto(new Mafi.Core.Prototypes.Proto.ID(id.ToString() + "_AttachmentTank"), (ProductProto p) => p is FluidProductProto, new TankAttachmentProto.Gfx("Assets/Base/Vehicles/TruckAmp/TruckTank.prefab", "icons", "tank", new ColorRgba(0f, 0.6f, 0f, 1f), new ColorRgba(0f, 0.4f, 0f, 1f)), false))
            .AddAttachment(new FlatBedAttachmentProto(new Mafi.Core.Prototypes.Proto.ID(id.ToString() + "_AttachmentFlatBed"), (ProductProto p) => p is CountableProductProto, new FlatBedAttachmentProto.Gfx(FlatBedAttachmentProto.Gfx.ProductOffsetsTruckAmp(), "Assets/Base/Vehicles/TruckAmp/TruckUnit.prefab", "shelf"), true))
            .AddAttachment(new DumpAttachmentProto(new Mafi.Core.Prototypes.Proto.ID(id.ToString() + "_AttachmentDump"), new DumpAttachmentProto.Gfx("Assets/Base/Vehicles/TruckAmp/TruckDump.prefab", "loose/TruckLoosePile", "loose/TruckLoosePile", LoosePileTextureParams.Default, "Main")))
            .BuildAndAdd();
    }

    /// <summary>
    /// Builds the description under the ID plus __desc; the text has no placeholders and is used
    /// without formatting.
    /// </summary>
    public T2000TruckAmphibiousHydrogen()
    {
        DynamicEntityProto.ID id = new("T2000TruckAmphibiousHydrogen");
        ampDesc = Loc.Str(id.ToString() + "__desc", "一款可在陆地与水面行驶、使用氢气的超级运载矿车。载重量：2000.", "vehicle description");
    }
}
