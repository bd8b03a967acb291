/*
 * Adds a hydrogen-fuelled heavy truck on the base modular truck model and offers it in all three
 * vehicle depot tiers. The constructor creates a description template with two placeholders.
 * RegisterData calls CreateHydrogenTruck, which fills that template and builds an inline fuel tank
 * callback and an exhaust spec. It then runs the stock truck builder chain and returns the
 * registered prototype to RegisterData, which adds it to the depots. The template field is the
 * only state carried from the constructor into the build.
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

internal class T2000TruckHydrogen : IModData
{
    /// <summary>
    /// Passed to SetTransferDurationScale as 0.25.
    /// </summary>
    private static readonly Fix32 TRANSFER_SCALE = Fix32.Quarter;

    private const int CAPACITY = 2000;

    /// <summary>
    /// Tank size in product units, read by SetProduct inside the fuel tank callback.
    /// </summary>
    private const int FUEL_TANK = 70;

    /// <summary>
    /// Converted with Seconds(), so 20000 gives a base duration of about 5 hours 33 minutes.
    /// </summary>
    private const int FUEL_DURATION = 20000;

    /// <summary>
    /// Template with slots {0} and {1}, filled once in CreateHydrogenTruck and not kept formatted.
    /// </summary>
    private LocStr2 truckDesc;

    public void RegisterData(ProtoRegistrator registrator)
    {
        TruckProtoBuilder truckProtoBuilder = registrator.TruckProtoBuilder;
        TruckProto t = CreateHydrogenTruck(truckProtoBuilder, registrator);
        // GetOrThrow throws if a depot is not registered; the same prototype goes to all three
        // tiers.
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Mafi.Base.Ids.Buildings.VehiclesDepot).AddBuildableEntity(t);
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Mafi.Base.Ids.Buildings.VehiclesDepotT2).AddBuildableEntity(t);
        registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Mafi.Base.Ids.Buildings.VehiclesDepotT3).AddBuildableEntity(t);
    }

    private TruckProto CreateHydrogenTruck(TruckProtoBuilder builder, ProtoRegistrator registrator)
    {
        // Must match the constructor's ID so the __desc key pairs with this truck; it also
        // prefixes the attachment IDs _Tank, _FlatBed and _Dump, which differ from the amphibious
        // truck's suffixes.
        var truckId = new DynamicEntityProto.ID("T2000TruckHydrogen");
        // Places the truck in the base T2 truck group, throwing if that group is absent.
        var group = registrator.PrototypesDb.GetOrThrow<VehicleGroupProto>(Mafi.Base.Ids.VehicleGroups.TrucksT2);
        // Built inline rather than through a helper, capturing truckId, with a 2-minute reserve.
        Func<FuelTankProtoBuilder, FuelTankProto> fuelTank = (tb) => tb.Start(truckId)
            .SetReserve(2.Minutes())
            .SetProduct(Mafi.Base.Ids.Products.Hydrogen, new Quantity(FUEL_TANK), FUEL_DURATION.Seconds())
            .BuildTank();
        // Names two exhaust submodels; the spec converts implicitly into an Option for
        // AddExhaustSources.
        Option<VehicleExhaustParticlesSpec> sources = new VehicleExhaustParticlesSpec(new string[2] { "Exhaust_left", "Exhaust_right" }, 12f, 32f, 100f, 3f, 5f);
        // The description is formatted here with {0} as CAPACITY in text, 2000, and {1} as 2. It
        // is then stored as an already-localized string under T2000TruckHydrogen_formatted. The
        // wheel submodels split into two steering wheels and six static ones.
        return builder.Start("氢气超级运载矿车", truckId)
            .SetVehicleGroup(group)
            .Description(LocalizationManager.CreateAlreadyLocalizedStr(truckId.ToString() + "_formatted", truckDesc.Format(CAPACITY.ToString(), "2").Value))
            .SetCosts(Mafi.Base.Costs.Vehicles.TruckT1)
            .SetDurationToBuild(40.Seconds())
            .SetCapacity(CAPACITY)
            .SetTransferDurationScale(TRANSFER_SCALE)
            .SetDumpingDistance(2.Tiles(), 20.Tiles())
            .SetSizeInMeters(10.0, 2.5, 2.0)
            .SetWheelDiameter(0.78.Meters())
            .SetPrefabPath("Assets/Base/Vehicles/ModularTruck/TruckBase.prefab")
            .SetCustomIconPath("Assets/EVVANOR_dx/Icons/1b133bbb-b095-452a-8e0f-c75ac1cad619.png")
            .SetDrivingData(new DrivingData(0.7.Tiles(), 0.5.Tiles(), 50.Percent(), 0.018.Tiles(), 0.06.Tiles(), 60.Degrees(), 15.Degrees(), 3.0.ToFix32(), 1.5.Tiles(), 1.5.Tiles(), default(Fix32), default(Mafi.RelTile1f)))
            .SetPathFindingParams(new VehiclePathFindingParams(3.Tiles(), SteepnessPathability.Pathable40, HeightClearancePathability.Pathable30, 100.Percent(), Mafi.Core.Roads.RoadLaneType.Basic, default(Mafi.ThicknessTilesF)))
            .SetDisruptionByDistance(22, 10)
            .SetTerrainContactPointsOffsets(new RelTile2f(4.6.Meters(), 1.1.Meters()), new RelTile2f(1.0.Meters(), 1.1.Meters()))
            .SetDumpedThicknessByDistanceMeters(1.5f, 1.5f, 1.2f, 0.8f)
            .SetSteeringWheelsSubmodelPaths("wheel_front_left", "wheel_front_right")
            .SetStaticWheelsSubmodelPaths("wheel_middle_left", "wheel_middle_right", "wheel_back1_left", "wheel_back1_right", "wheel_back2_left", "wheel_back2_right")
            .SetFuelTank(fuelTank)
            .AddDustSource(new DynamicEntityDustParticlesSpec("Assets/Base/Vehicles/Dust/VehicleDustParticleSystem.prefab", 1.8f, default(Mafi.RelTile3f), 50f, 0.3.Tiles(), 0f))
            .AddExhaustSources(sources)
            .SetEngineSound("Assets/Base/Vehicles/ModularTruck/Audio/Engine.prefab")
            .AddAttachment(new TankAttachmentProto(new Mafi.Core.Prototypes.Proto.ID(truckId.ToString() + "_Tank"), (ProductProto p) => p is FluidProductProto, new TankAttachmentProto.Gfx("Assets/Base/Vehicles/ModularTruck/T2-tank.prefab", "icons", "T2-tank", new ColorRgba(0f, 0.6f, 0f, 1f), new ColorRgba(0f, 0.4f, 0f, 1f)), false))
            .AddAttachment(new FlatBedAttachmentProto(new Mafi.Core.Prototypes.Proto.ID(truckId.ToString() + "_FlatBed"), (ProductProto p) => p is CountableProductProto, new FlatBedAttachmentProto.Gfx(FlatBedAttachmentProto.Gfx.ProductOffsetsTruckT2(), "Assets/Base/Vehicles/ModularTruck/Truck_Flat.prefab", ""), true))
            .AddAttachment(new DumpAttachmentProto(new Mafi.Core.Prototypes.Proto.ID(truckId.ToString() + "_Dump"), new DumpAttachmentProto.Gfx("Assets/Base/Vehicles/ModularTruck/Truck_Dump.prefab", "Object010/PileSmooth", "Object010/PileRough", LoosePileTextureParams.Default, new Vector3f(2.6.ToFix32(), 0.2.ToFix32(), Fix32.Zero), new Vector3f(2.6.ToFix32(), 1.9.ToFix32(), Fix32.Zero))))
            .BuildAndAdd();
    }

    /// <summary>
    /// Registers the description template under the ID plus __desc with an empty context string.
    /// </summary>
    public T2000TruckHydrogen()
    {
        DynamicEntityProto.ID id = new("T2000TruckHydrogen");
        truckDesc = Loc.Str2(id.ToString() + "__desc", "T2外观的氢气重载卡车，零排放，容量{0}。可通过高度≥{1}的运输设施。", "");
    }
}
