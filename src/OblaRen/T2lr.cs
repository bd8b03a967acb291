/*
 * Defines and registers a gas-fuelled amphibious truck prototype and makes it buildable in three
 * vehicle depots. The constructor creates a fixed localized description, and RegisterData builds
 * the prototype through the game's TruckProtoBuilder. The fuel tank is passed to the builder as a
 * deferred factory from CreateFuelTank. The truck uses tracks instead of wheels and sits in the
 * amphibious truck group.
 */
using System;
using Mafi;
using Mafi.Base;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Mods;
using Mafi.Core.PathFinding;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Core.Roads;
using Mafi.Core.Vehicles;
using Mafi.Core.Vehicles.Trucks;
using Mafi.Localization;
using Base = Mafi.Base;

namespace OblaRen
{  
    internal class T2lr : IModData
    {
        /// <summary>
        /// The description text states the same load as a literal, so changing this constant does
        /// not update the displayed number.
        /// </summary>
        private const int AMPHIBIOUS_CAPACITY = 800;
        private const int AMPHIBIOUS_FUEL_TANK = 36;
        private static readonly Fix32 DURATION_SCALE_T2 = Fix32.Half;
        /// <summary>
        /// Fix32.Half is 0.5, passed to SetTransferDurationScale for loading and unloading.
        /// </summary>
        private LocStr ampDesc;

        /// <summary>
        /// The prototype must be built and added before the depots can list it. GetOrThrow throws
        /// if a depot prototype is absent.
        /// </summary>
        public void RegisterData(ProtoRegistrator registrator)
        {
            TruckProtoBuilder builder = registrator.TruckProtoBuilder;
            TruckProto truck = CreateAmphibiousTruck(builder, registrator);
            // Add to all depots
            registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Base.Ids.Buildings.VehiclesDepot).AddBuildableEntity(truck);
            registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Base.Ids.Buildings.VehiclesDepotT2).AddBuildableEntity(truck);
            registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Base.Ids.Buildings.VehiclesDepotT3).AddBuildableEntity(truck);
        }

        /// <summary>
        /// The ID here must equal the one in CreateAmphibiousTruck so that the description key
        /// belongs to this vehicle.
        /// </summary>
        public T2lr() 
        {
            DynamicEntityProto.ID vehicleId = new DynamicEntityProto.ID("T2lr");
            // Unlike the other truck, this text has no placeholders, so it is passed to
            // Description unformatted.
            ampDesc = Loc.Str(vehicleId + "__desc", "一款可在陆地与水面行驶、使用燃气的卡车。载重量：800.", "vehicle description");
        }

        /// <summary>
        /// No waste product is attached here, whatever fuel is passed. The closure only captures
        /// the arguments until the builder invokes it.
        /// </summary>
        private Func<FuelTankProtoBuilder, FuelTankProto> CreateFuelTank(DynamicEntityProto.ID vehicleId, Duration reserve, ProductProto.ID fuelProductId, Quantity tankSize, Duration baseDuration)
        {
            return tb => tb.Start(vehicleId).SetReserve(reserve).SetProduct(fuelProductId, tankSize, baseDuration).BuildTank();
        }

        /// <summary>
        /// Builds the amphibious truck in a single builder chain, and BuildAndAdd registers the
        /// result in the prototype database.
        /// </summary>
        private TruckProto CreateAmphibiousTruck(TruckProtoBuilder builder, ProtoRegistrator registrator)
        {
            DynamicEntityProto.ID vehicleId = new DynamicEntityProto.ID("T2lr");
            // GetOrThrow fails if the amphibious vehicle group is not registered yet.
            VehicleGroupProto amphibious = registrator.PrototypesDb.GetOrThrow<VehicleGroupProto>(Base.Ids.VehicleGroups.TrucksAmphibious);
            // The tank holds 36 units of fuel gas, keeps a 3-minute reserve and uses a 20-minute
            // base duration. The exhaust spec names one emitter, "Exhaust".
            Func<FuelTankProtoBuilder, FuelTankProto> fuelTankFunc = CreateFuelTank(vehicleId, 3.Minutes(), Base.Ids.Products.FuelGas, new Quantity(AMPHIBIOUS_FUEL_TANK), 20.Minutes());            Option<VehicleExhaustParticlesSpec> vehicleExhaustParticlesSpec = new VehicleExhaustParticlesSpec(new string[1]
            {
                "Exhaust"
            }, 16f, 42f, 120f, 3f, 5f);
            // Wheel diameter is zero and SetTracksParameters supplies the left and right tracks,
            // so the vehicle moves on tracks. The extra 1.8 m value in the path-finding parameters
            // is passed along with clearance tier T3 and small two-way roads. Attachment IDs are
            // the vehicle ID plus suffixes such as "_AttachmentTank", and the tank accepts fluid
            // products while the flat bed accepts countable products.
            return builder.Start("两栖燃气卡车", vehicleId).SetVehicleGroup(amphibious).Description(ampDesc).SetCosts(Base.Costs.Vehicles.TruckAmphibious).SetDurationToBuild(120.Seconds()).SetCapacity(AMPHIBIOUS_CAPACITY).SetTransferDurationScale(DURATION_SCALE_T2).SetDumpingDistance(3.Tiles(), 8.Tiles()).SetSizeInMeters(11.0, 8.5, 4.0).SetWheelDiameter(RelTile1f.Zero).SetPrefabPath("Assets/Base/Vehicles/TruckAmp/TruckBaseDiesel.prefab").SetCustomIconPath("Assets/EVVANOR_dx/Icons/13.png").SetDrivingData(new DrivingData(0.6.Tiles(), 0.5.Tiles(), 50.Percent(), 0.025.Tiles(), 0.05.Tiles(), 8.Degrees(), 1.Degrees(), 2.5.ToFix32(), RelTile1f.Zero, RelTile1f.Zero)).SetPathFindingParams(new VehiclePathFindingParams(5.Tiles(), SteepnessPathability.Steep, HeightClearancePathability.T3, 100.Percent(), RoadLaneType.SmallTwoWay, 1.8.MetersThick())).SetDisruptionByDistance(new byte[3]
            {
                0,
                0,
                32
            }).SetTerrainContactPointsOffsets(new RelTile2f(1.75.ToFix32(), 2), new RelTile2f(1.75.ToFix32(), 2)).SetDumpedThicknessByDistanceMeters(new float[4]
            {
                1.5f,
                1.2f,
                0.6f,
                0.4f
            }).SetTracksParameters("TrackLeft", "TrackRight", 5.6.Meters(), 6.5.Meters()).SetFuelTank(fuelTankFunc).AddDustSource(new DynamicEntityDustParticlesSpec("Assets/Base/Vehicles/Dust/VehicleDustParticleSystem.prefab", 1.5f, new RelTile3f(0, 0, 0), 50f, 0.3.Tiles(), 0)).AddExhaustSources(vehicleExhaustParticlesSpec).SetEngineSound("Assets/Base/Vehicles/ModularTruck/Audio/Engine.prefab").AddAttachment(new TankAttachmentProto(new Proto.ID(vehicleId.ToString() + "_AttachmentTank"), p => p is FluidProductProto, new TankAttachmentProto.Gfx("Assets/Base/Vehicles/TruckAmp/TruckTank.prefab", "icons", "tank", new ColorRgba(0.2f, 0.2f, 0.2f, 1f), new ColorRgba(0.1f, 0.1f, 0.1f, 1f), null, null), false)).AddAttachment(new FlatBedAttachmentProto(new Proto.ID(vehicleId.ToString() + "_AttachmentFlatBed"), p => p is CountableProductProto, new FlatBedAttachmentProto.Gfx(FlatBedAttachmentProto.Gfx.ProductOffsetsTruckAmp(), "Assets/Base/Vehicles/TruckAmp/TruckUnit.prefab", "shelf", null, null), true)).AddAttachment(new DumpAttachmentProto(new Proto.ID(vehicleId.ToString() + "_AttachmentDump"), new DumpAttachmentProto.Gfx("Assets/Base/Vehicles/TruckAmp/TruckDump.prefab", "loose/TruckLoosePile", "loose/TruckLoosePile", Mafi.Core.Factory.LoosePileTextureParams.Default, "Main"))).BuildAndAdd();
        }
    }
}
