/*
 * Defines a diesel truck with capacity 2000 that uses the T2 truck model and vehicle group, and
 * makes it buildable at all three vehicle depot tiers. The constructor prepares a localized
 * description template. CreateT2LookalikeT3Truck fills that template, builds the prototype through
 * the registrator's TruckProtoBuilder with a fuel-tank factory from CreateFuelTank, and
 * BuildAndAdd registers it. RegisterData then adds the returned prototype to each depot.
 */
using Mafi;
using Mafi.Base;
using Mafi.Core;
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
using System;
namespace OblaRen
{
    internal class T2000Truck : IModData
    {
        /// <summary>
        /// This constant sets the cargo capacity and is also the number shown in the description,
        /// so both stay in step.
        /// </summary>
        private const int T3_CAPACITY = 2000;
        private const int T3_FUEL_TANK = 50;
        /// <summary>
        /// This is the number of seconds one full 50-unit tank lasts, which is passed to SetProduct
        /// as the base duration.
        /// </summary>
        private const int T3_DURATION = 16000;
        /// <summary>
        /// The template holds two placeholders: {0} receives the capacity and {1} receives the
        /// height text.
        /// </summary>
        private LocStr2 truckDesc;
        /// <summary>
        /// At zero percent, the diesel tank records polluted air as its waste product, but at a
        /// ratio of nothing.
        /// </summary>
        private static readonly Percent DIESEL_POLLUTION_RATIO = PercentExtensions.Percent(0);
        /// <summary>
        /// This value is passed unchanged to SetTransferDurationScale.
        /// </summary>
        private static readonly Fix32 T3_TRANSFER_SCALE = Fix32.Quarter;

        public T2000Truck()
        {
            // This ID string must match the one in CreateT2LookalikeT3Truck, because the
            // description key and the prototype ID are both derived from it.
            DynamicEntityProto.ID truckId = new DynamicEntityProto.ID("T2000Truck");
            this.truckDesc = Loc.Str2(truckId.ToString() + "__desc", "T2外观的重载卡车，容量{0}。可通过高度≥{1}的运输设施。主要用于运输大量矿石,不要用于城市物流使用.", "");
        }

        /// <summary>
        /// GetOrThrow throws if any of the three depot prototypes is not registered, which would
        /// leave the truck buildable only at the depots handled before it.
        /// </summary>
        public void RegisterData(ProtoRegistrator registrator)
        {
            TruckProtoBuilder builder = registrator.TruckProtoBuilder;

            Mafi.Core.Vehicles.Trucks.TruckProto myTruck = CreateT2LookalikeT3Truck(builder, registrator);

            registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot)
                .AddBuildableEntity(myTruck);

            registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT2)
                .AddBuildableEntity(myTruck);

            registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT3)
                .AddBuildableEntity(myTruck);
        }

        /// <summary>
        /// The method returns a factory instead of a tank, so the truck builder supplies its own
        /// FuelTankProtoBuilder when it runs the tank setup. The arguments are captured by the
        /// lambda.
        /// </summary>
        private Func<Mafi.Core.Entities.Dynamic.FuelTankProtoBuilder, Mafi.Core.Entities.Dynamic.FuelTankProto> CreateFuelTank(DynamicEntityProto.ID vehicleId, Duration reserve, Mafi.Core.Products.ProductProto.ID fuelProductId, Quantity tankSize, Duration baseDuration)
        {
            return (Mafi.Core.Entities.Dynamic.FuelTankProtoBuilder tb) =>
            {
                Mafi.Core.Entities.Dynamic.FuelTankProtoBuilder.State state =
                    tb.Start(vehicleId)
                    .SetReserve(reserve)
                    .SetProduct(fuelProductId, tankSize, baseDuration);

                // Only diesel gets a waste product; any other fuel builds a tank with no waste
                // set.
                if (fuelProductId == Ids.Products.Diesel)
                {
                    state.SetWasteProduct(Ids.Products.PollutedAir, DIESEL_POLLUTION_RATIO);
                }

                return state.BuildTank();
            };
        }

        /// <summary>
        /// All builder settings go into one fluent chain, and BuildAndAdd at its end both builds
        /// the prototype and adds it to the database, so the caller only needs to link the result
        /// to the depots.
        /// </summary>
        private TruckProto CreateT2LookalikeT3Truck(Mafi.Core.Entities.Dynamic.TruckProtoBuilder builder, ProtoRegistrator registrator)
        {
            DynamicEntityProto.ID truckId = new DynamicEntityProto.ID("T2000Truck");
            // The truck joins the existing T2 truck group instead of a group of its own.
            VehicleGroupProto truckGroup = registrator.PrototypesDb.GetOrThrow<VehicleGroupProto>(Ids.VehicleGroups.TrucksT2);

            // The tank gets a 2-minute reserve and holds 50 diesel, which lasts 16000 seconds at
            // the base rate.
            Func<Mafi.Core.Entities.Dynamic.FuelTankProtoBuilder, Mafi.Core.Entities.Dynamic.FuelTankProto> myTank = this.CreateFuelTank(truckId, 2.Minutes(), Mafi.Base.Ids.Products.Diesel, new Quantity(T3_FUEL_TANK), T3_DURATION.Seconds());

            // Exhaust is emitted from two submodels of the prefab, one on the left and one on the
            // right.
            Option<VehicleExhaustParticlesSpec> vehicleExhaustParticlesSpec = new VehicleExhaustParticlesSpec(size: 12f,
                                                                                                              velocity: 32f,
                                                                                                              rate: 100f,
                                                                                                              exhaustParticlesRelPath: new string[2] { "Exhaust_left", "Exhaust_right" },
                                                                                                              startSize: 3f,
                                                                                                              lifetime: 5f);

            // The description fills {0} with "2000" and {1} with "2" and stores the result as an
            // already-localized string under the key ID + "_formatted". The truck costs the same
            // as a T1 truck and takes 40 seconds to build. Pathfinding treats it as 3 tiles wide
            // on flat ground and uses cargo lanes only. The three attachments use IDs derived from
            // the truck ID: a tank for fluid products, a root flatbed for countable products, and
            // a dump body.
            return builder.Start("超级运载矿车", truckId)
                .SetVehicleGroup(truckGroup)
                .Description(LocalizationManager.CreateAlreadyLocalizedStr(truckId.ToString() + "_formatted", this.truckDesc.Format(T3_CAPACITY.ToString(), "2").Value))//默认的文本格式化存在问题，这样用
                .SetCosts(Costs.Vehicles.TruckT1)
                .SetDurationToBuild(DurationExtensions.Seconds(40))
                .SetCapacity(T3_CAPACITY)//货物容量
                .SetTransferDurationScale(T3_TRANSFER_SCALE)
                .SetDumpingDistance(RelTile1iExtensions.Tiles(2), RelTile1iExtensions.Tiles(20))
                .SetSizeInMeters(10, 2.5, 2)
                .SetWheelDiameter(RelTile1fExtensions.Meters(0.78))
                .SetPrefabPath("Assets/Base/Vehicles/ModularTruck/TruckBase.prefab")
                .SetCustomIconPath("Assets/EVVANOR_dx/Icons/1b133bbb-b095-452a-8e0f-c75ac1cad619.png")
                .SetDrivingData(new DrivingData(speedForward: RelTile1fExtensions.Tiles(0.7),
                                                speedBackward: RelTile1fExtensions.Tiles(0.5),
                                                fuelToUseAtFullSpeed: PercentExtensions.Percent(50),
                                                drivingAcceleration: RelTile1fExtensions.Tiles(0.018),
                                                brakingAcceleration: RelTile1fExtensions.Tiles(0.06),
                                                steeringAngleMax: AngleDegrees1fExtensions.Degrees(60),
                                                steeringAngleMin: AngleDegrees1fExtensions.Degrees(15),
                                                animationSpeedMultiplier: 3.0.ToFix32(),
                                                distanceBetweenFront: RelTile1fExtensions.Tiles(1.5),
                                                distanceBetweenRear: RelTile1fExtensions.Tiles(1.5),
                                                groundPressure: Fix32.Zero,
                                                clearanceMaximum: RelTile1f.Zero))
                .SetPathFindingParams(new VehiclePathFindingParams(size: 3.Tiles(), ////车辆值胖一点路怎么寻路
                                                                   steepnessPathability: SteepnessPathability.Flat,
                                                                   heightClearance: HeightClearancePathability.AboveElectricPoles,
                                                                   pathabilityRequired: PercentExtensions.Percent(100), //100%车道才会去寻路
                                                                   laneType: RoadLaneType.Cargo,
                                                                   heightMin: ThicknessTilesF.Zero))
                .SetDisruptionByDistance(new byte[2] { 22, 10})  //直接就是方块数 给更多出门概率
                .SetTerrainContactPointsOffsets(new RelTile2f(RelTile1fExtensions.Meters(4.6), RelTile1fExtensions.Meters(1.1)),//line goes rigth through wheel LEFT WHEEL
                new RelTile2f(RelTile1fExtensions.Meters(1.0), RelTile1fExtensions.Meters(1.1)))//line goes rigth through wheel RIGHT WHEEL
                .SetDumpedThicknessByDistanceMeters(new float[4] { 1.5f, 1.5f, 1.2f, 0.8f })
                .SetSteeringWheelsSubmodelPaths(new string[2] { "wheel_front_left", "wheel_front_right" })
                .SetStaticWheelsSubmodelPaths(new string[6] { "wheel_middle_left", "wheel_middle_right", "wheel_back1_left", "wheel_back1_right", "wheel_back2_left", "wheel_back2_right" })
                .SetFuelTank(myTank)
                .AddDustSource(new DynamicEntityDustParticlesSpec(
                    prefabPath: "Assets/Base/Vehicles/Dust/VehicleDustParticleSystem.prefab",
                    smallParticlesSizeCalibration: 1.8f,
                    smallParticlesPosition: new RelTile3f(0, 0, 0),
                    smallParticlesRate: 50,
                    maxVelocity: RelTile1fExtensions.Tiles(0.3),
                    newDustThreshold: 0
                ))
                .AddExhaustSources(vehicleExhaustParticlesSpec)
                .SetEngineSound("Assets/Base/Vehicles/ModularTruck/Audio/Engine.prefab")
                .AddAttachment(new TankAttachmentProto(new Proto.ID(truckId.ToString() + "_Tank"), (ProductProto p) => p is FluidProductProto, new TankAttachmentProto.Gfx("Assets/Base/Vehicles/ModularTruck/T2-tank.prefab", "icons", "T2-tank", ColorRgba.Gray, ColorRgba.DarkGray, null), Optional: false))
                .AddAttachment(new FlatBedAttachmentProto(new Proto.ID(truckId.ToString() + "_FlatBed"), (ProductProto p) => p is CountableProductProto, new FlatBedAttachmentProto.Gfx(FlatBedAttachmentProto.Gfx.ProductOffsetsTruckT2(), "Assets/Base/Vehicles/ModularTruck/Truck_Flat.prefab", ""), Root: true))
                .AddAttachment(new DumpAttachmentProto(new Proto.ID(truckId.ToString() + "_Dump"), new DumpAttachmentProto.Gfx("Assets/Base/Vehicles/ModularTruck/Truck_Dump.prefab", "Object010/PileSmooth", "Object010/PileRough", Mafi.Core.Factory.LoosePileTextureParams.Default, new Vector3f(2.6.ToFix32(), 0.2.ToFix32(), 0), new Vector3f(2.6.ToFix32(), 1.9.ToFix32(), 0))))
                .BuildAndAdd();
        }
    }
}
