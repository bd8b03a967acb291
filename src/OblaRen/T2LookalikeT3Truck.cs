/*
 * Defines and registers one truck prototype that uses the T2 truck model but carries a heavier
 * load. The constructor prepares a description template with two placeholders, and RegisterData
 * later builds the prototype through the game's TruckProtoBuilder and makes it buildable in three
 * vehicle depots. The builder receives the fuel tank as a deferred factory from CreateFuelTank
 * rather than a finished tank. The description is filled with the capacity constant and the
 * clearance tier, so the displayed text follows T3_CAPACITY.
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
    internal class T2LookalikeT3Truck : IModData
    {
        /// <summary>
        /// Used both as the truck's cargo capacity and as the first value written into the
        /// description, so changing it updates both.
        /// </summary>
        private const int T3_CAPACITY = 180;
        private const int T3_FUEL_TANK = 50;
        private const int T3_DURATION = 16000;
        /// <summary>
        /// Ratio at which polluted air is declared as a waste product of diesel burned by this
        /// truck's tank.
        /// </summary>
        private static readonly Percent DIESEL_POLLUTION_RATIO = 0.Percent();
        /// <summary>
        /// Fix32.Quarter is 0.25, passed to SetTransferDurationScale for loading and unloading.
        /// </summary>
        private static readonly Fix32 T3_TRANSFER_SCALE = Fix32.Quarter;
        /// <summary>
        /// Set in the constructor and formatted in CreateT2LookalikeT3Truck, so it must exist
        /// before RegisterData runs.
        /// </summary>
        private LocStr2 truckDesc;

        public void RegisterData(ProtoRegistrator registrator)
        {
            // The prototype is built and added to the database first, because the depots below
            // need the finished TruckProto.
            TruckProtoBuilder builder = registrator.TruckProtoBuilder;
            TruckProto truck = CreateT2LookalikeT3Truck(builder, registrator);
            // Add to all depots
            registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Base.Ids.Buildings.VehiclesDepot).AddBuildableEntity(truck);
            // GetOrThrow throws if a depot prototype is not registered yet, so this must run after
            // the base depots exist.
            registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Base.Ids.Buildings.VehiclesDepotT2).AddBuildableEntity(truck);
            registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Base.Ids.Buildings.VehiclesDepotT3).AddBuildableEntity(truck);
        }

        /// <summary>
        /// This ID string must match the one in CreateT2LookalikeT3Truck, or the description key
        /// will not line up with the vehicle.
        /// </summary>
        public T2LookalikeT3Truck() 
        {
            DynamicEntityProto.ID vehicleId = new DynamicEntityProto.ID("T2Lookalike_T3Truck");
            // Placeholder {0} receives the capacity and {1} receives the height clearance tier,
            // for example "180" and "2".
            truckDesc = Loc.Str2(vehicleId + "__desc", "T2外观的重载卡车，容量{0}。可通过高度≥{1}的运输设施。", "");
        }

        /// <summary>
        /// Returns a closure instead of a tank, so the values are captured now and the tank is
        /// built only when the truck builder calls it.
        /// </summary>
        private Func<FuelTankProtoBuilder, FuelTankProto> CreateFuelTank(DynamicEntityProto.ID vehicleId, Duration reserve, ProductProto.ID fuelProductId, Quantity tankSize, Duration baseDuration)
        {
            return tb =>
            {
                FuelTankProtoBuilder.State state = tb.Start(vehicleId).SetReserve(reserve).SetProduct(fuelProductId, tankSize, baseDuration);
                // Only diesel tanks get a waste product, and any other fuel ID skips this step.
                if (fuelProductId == Base.Ids.Products.Diesel)
                {
                    state.SetWasteProduct(Base.Ids.Products.PollutedAir, DIESEL_POLLUTION_RATIO);
                }

                // Ends the chain and returns the FuelTankProto that the truck builder expects from
                // the function.
                return state.BuildTank();
            };
        }


        /// <summary>
        /// Builds the full truck prototype in one builder chain, and BuildAndAdd at the end both
        /// creates it and adds it to the prototype database.
        /// </summary>
        private TruckProto CreateT2LookalikeT3Truck(TruckProtoBuilder builder, ProtoRegistrator registrator)
        {
            DynamicEntityProto.ID vehicleId = new DynamicEntityProto.ID("T2Lookalike_T3Truck");
            // Puts the truck in the T2 vehicle group, which matches its T2 model, even though its
            // capacity is set by the T3 constants.
            VehicleGroupProto trucksT2 = registrator.PrototypesDb.GetOrThrow<VehicleGroupProto>(Base.Ids.VehicleGroups.TrucksT2);
            // The tank holds 50 units of diesel, keeps a 2-minute reserve and uses a base duration
            // of 16000 seconds. The two exhaust emitter names must exist in the prefab.
            Func<FuelTankProtoBuilder, FuelTankProto> fuelTankFunc = CreateFuelTank(vehicleId, 2.Minutes(), Base.Ids.Products.Diesel, new Quantity(T3_FUEL_TANK), T3_DURATION.Seconds());            Option<VehicleExhaustParticlesSpec> vehicleExhaustParticlesSpec = new VehicleExhaustParticlesSpec(new string[2]
            {
                "Exhaust_left",
                "Exhaust_right"
            }, 12f, 32f, 100f, 3f, 5f);
            // The description is formatted once, here, and wrapped as already-localized text under
            // the key "<id>_formatted". The "2" in that text matches HeightClearancePathability.T2
            // in the path-finding parameters. Build costs reuse the T1 truck costs, and the tank,
            // flat-bed and dump attachments each get an ID made from the vehicle ID plus a suffix,
            // such as "T2Lookalike_T3Truck_Tank".
            return builder.Start("工业重载卡车", vehicleId).SetVehicleGroup(trucksT2).Description(LocalizationManager.CreateAlreadyLocalizedStr(vehicleId.ToString() + "_formatted", truckDesc.Format(T3_CAPACITY.ToString(), "2").Value)).SetCosts(Base.Costs.Vehicles.TruckT1).SetDurationToBuild(40.Seconds()).SetCapacity(T3_CAPACITY).SetTransferDurationScale(T3_TRANSFER_SCALE).SetDumpingDistance(2.Tiles(), 20.Tiles()).SetSizeInMeters(10.0, 2.5, 2.0).SetWheelDiameter(0.78.Meters()).SetPrefabPath("Assets/Base/Vehicles/ModularTruck/TruckBase.prefab").SetCustomIconPath("Assets/EVVANOR_dx/Icons/12.png").SetDrivingData(new DrivingData(0.7.Tiles(), 0.5.Tiles(), 50.Percent(), 0.018.Tiles(), 0.06.Tiles(), 60.Degrees(), 15.Degrees(), 3.0.ToFix32(), 1.5.Tiles(), 1.5.Tiles())).SetPathFindingParams(new VehiclePathFindingParams(3.Tiles(), SteepnessPathability.Steep, HeightClearancePathability.T2, 100.Percent(), RoadLaneType.OneWay)).SetDisruptionByDistance(new byte[2]
            {
                22,
                10
            }).SetTerrainContactPointsOffsets(new RelTile2f(4.6.Meters(), 1.1.Meters()), new RelTile2f(1.0.Meters(), 1.1.Meters())).SetDumpedThicknessByDistanceMeters(new float[4]
            {
                1.5f,
                1.5f,
                1.2f,
                0.8f
            }).SetSteeringWheelsSubmodelPaths(new string[2]
            {
                "wheel_front_left",
                "wheel_front_right"
            }).SetStaticWheelsSubmodelPaths(new string[6]
            {
                "wheel_middle_left",
                "wheel_middle_right",
                "wheel_back1_left",
                "wheel_back1_right",
                "wheel_back2_left",
                "wheel_back2_right"
            }).SetFuelTank(fuelTankFunc).AddDustSource(new DynamicEntityDustParticlesSpec("Assets/Base/Vehicles/Dust/VehicleDustParticleSystem.prefab", 1.8f, new RelTile3f(0, 0, 0), 50f, 0.3.Tiles(), 0)).AddExhaustSources(vehicleExhaustParticlesSpec).SetEngineSound("Assets/Base/Vehicles/ModularTruck/Audio/Engine.prefab").AddAttachment(new TankAttachmentProto(new Proto.ID(vehicleId.ToString() + "_Tank"), p => p is FluidProductProto, new TankAttachmentProto.Gfx("Assets/Base/Vehicles/ModularTruck/T2-tank.prefab", "icons", "T2-tank", ColorRgba.Gray, ColorRgba.DarkGray, null, null), false)).AddAttachment(new FlatBedAttachmentProto(new Proto.ID(vehicleId.ToString() + "_FlatBed"), p => p is CountableProductProto, new FlatBedAttachmentProto.Gfx(FlatBedAttachmentProto.Gfx.ProductOffsetsTruckT2(), "Assets/Base/Vehicles/ModularTruck/Truck_Flat.prefab", "", null, null), true)).AddAttachment(new DumpAttachmentProto(new Proto.ID(vehicleId.ToString() + "_Dump"), new DumpAttachmentProto.Gfx("Assets/Base/Vehicles/ModularTruck/Truck_Dump.prefab", "Object010/PileSmooth", "Object010/PileRough", Mafi.Core.Factory.LoosePileTextureParams.Default, new Vector3f(2.6.ToFix32(), 0.2.ToFix32(), Fix32.Zero), new Vector3f(2.6.ToFix32(), 1.9.ToFix32(), Fix32.Zero)))).BuildAndAdd();
        }
    }
}
