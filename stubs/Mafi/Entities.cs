// Stand-in for the game's API (its Mafi.* assemblies): vehicle protos, their fuel tanks and the
// truck builder. Graphics-only values (prefabs, icons, wheels, dust, exhaust, sounds, colours)
// are accepted and kept nowhere.
using System;
using System.Collections.Generic;
using Mafi.Core.Mods;
using Mafi.Core.PathFinding;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles;
using Mafi.Core.Vehicles.Trucks;
using Mafi.Localization;

namespace Mafi.Core.Entities.Dynamic {
    public abstract class DynamicEntityProto : Proto {
        public new record struct ID(string Value) {
            public override string ToString() => Value;

            public static implicit operator Proto.ID(ID id) => new Proto.ID(id.Value);
        }

        protected DynamicEntityProto(ID id, Str strings) : base(id, strings) { }
    }

    public abstract class DynamicGroundEntityProto : DynamicEntityProto {
        public RelTile3f EntitySize { get; }

        public byte[] DisruptionByDistance { get; }

        protected DynamicGroundEntityProto(ID id, Str strings, RelTile3f entitySize, byte[] disruptionByDistance)
            : base(id, strings) {
            EntitySize = entitySize;
            DisruptionByDistance = disruptionByDistance;
        }
    }

    /// <summary>What trucks and excavators share.</summary>
    public abstract class DrivingEntityProto : DynamicGroundEntityProto {
        public EntityCosts Costs { get; }

        public DrivingData DrivingData { get; }

        public VehiclePathFindingParams PathFindingParams { get; }

        public Quantity Capacity { get; }

        public Option<FuelTankProto> FuelTank { get; }

        protected DrivingEntityProto(ID id, Str strings, RelTile3f entitySize, byte[] disruptionByDistance,
            EntityCosts costs, DrivingData drivingData, VehiclePathFindingParams pathFindingParams, Quantity capacity,
            Option<FuelTankProto> fuelTank) : base(id, strings, entitySize, disruptionByDistance) {
            Costs = costs;
            DrivingData = drivingData;
            PathFindingParams = pathFindingParams;
            Capacity = capacity;
            FuelTank = fuelTank;
        }
    }

    public sealed class FuelTankProto {
        public Proto.ID Id { get; }

        public ProductProto Product { get; }

        public Quantity Capacity { get; }

        /// <summary>How long a full tank lasts.</summary>
        public Duration Duration { get; }

        public Duration Reserve { get; }

        public Option<ProductProto> WasteProduct { get; }

        public Percent WasteRatio { get; }

        public FuelTankProto(Proto.ID id, ProductProto product, Quantity capacity, Duration duration, Duration reserve,
            Option<ProductProto> wasteProduct, Percent wasteRatio) {
            Id = id;
            Product = product;
            Capacity = capacity;
            Duration = duration;
            Reserve = reserve;
            WasteProduct = wasteProduct;
            WasteRatio = wasteRatio;
        }
    }

    public sealed class FuelTankProtoBuilder {
        private readonly ProtosDb m_db;

        public FuelTankProtoBuilder(ProtosDb db) {
            m_db = db;
        }

        public State Start(Proto.ID id) => new State(m_db, id);

        public sealed class State {
            private readonly ProtosDb m_db;
            private readonly Proto.ID m_id;
            private ProductProto m_product;
            private Quantity m_capacity;
            private Duration m_duration;
            private Duration m_reserve;
            private Option<ProductProto> m_wasteProduct;
            private Percent m_wasteRatio;

            internal State(ProtosDb db, Proto.ID id) {
                m_db = db;
                m_id = id;
            }

            public State SetReserve(Duration reserve) {
                m_reserve = reserve;
                return this;
            }

            /// <summary>Throws when the product is not in the database.</summary>
            public State SetProduct(Proto.ID productId, Quantity capacity, Duration duration) {
                m_product = m_db.GetOrThrow<ProductProto>(productId);
                m_capacity = capacity;
                m_duration = duration;
                return this;
            }

            public State SetWasteProduct(Proto.ID productId, Percent ratio) =>
                SetWasteProduct(m_db.GetOrThrow<ProductProto>(productId), ratio);

            /// <summary>A null product means no waste.</summary>
            public State SetWasteProduct(ProductProto product, Percent ratio) {
                m_wasteProduct = product;
                m_wasteRatio = ratio;
                return this;
            }

            /// <summary>Builds the tank; it is not added to the database.</summary>
            public FuelTankProto BuildTank() =>
                new FuelTankProto(m_id, m_product, m_capacity, m_duration, m_reserve, m_wasteProduct, m_wasteRatio);
        }
    }

    public sealed class DynamicEntityDustParticlesSpec {
        public DynamicEntityDustParticlesSpec(string prefabPath, float smallParticlesSizeCalibration,
            RelTile3f smallParticlesPosition, float smallParticlesRate, RelTile1f maxVelocity, float newDustThreshold) { }
    }

    public sealed class TruckProtoBuilder {
        private readonly ProtoRegistrator m_registrator;

        public TruckProtoBuilder(ProtoRegistrator registrator) {
            m_registrator = registrator;
        }

        public State Start(string name, DynamicEntityProto.ID id) => new State(m_registrator, name, id);

        public sealed class State {
            private readonly ProtoRegistrator m_registrator;
            private readonly string m_name;
            private readonly DynamicEntityProto.ID m_id;
            private readonly List<AttachmentProto> m_attachments = new();
            private LocStr m_description;
            private EntityCostsTpl m_costs;
            private Duration m_durationToBuild;
            private int m_capacity;
            private Fix32 m_transferDurationScale;
            private VehicleGroupProto m_vehicleGroup;
            private Func<FuelTankProtoBuilder, FuelTankProto> m_fuelTank;
            private DrivingData m_drivingData;
            private VehiclePathFindingParams m_pathFindingParams;
            private byte[] m_disruptionByDistance;

            internal State(ProtoRegistrator registrator, string name, DynamicEntityProto.ID id) {
                m_registrator = registrator;
                m_name = name;
                m_id = id;
            }

            public State Description(LocStr description) {
                m_description = description;
                return this;
            }

            public State SetCosts(EntityCostsTpl costs) {
                m_costs = costs;
                return this;
            }

            public State SetDurationToBuild(Duration duration) {
                m_durationToBuild = duration;
                return this;
            }

            public State SetCapacity(int capacity) {
                m_capacity = capacity;
                return this;
            }

            public State SetTransferDurationScale(Fix32 scale) {
                m_transferDurationScale = scale;
                return this;
            }

            public State SetVehicleGroup(VehicleGroupProto group) {
                m_vehicleGroup = group;
                return this;
            }

            /// <summary>The function builds the tank when the truck is built.</summary>
            public State SetFuelTank(Func<FuelTankProtoBuilder, FuelTankProto> fuelTank) {
                m_fuelTank = fuelTank;
                return this;
            }

            public State SetDrivingData(DrivingData drivingData) {
                m_drivingData = drivingData;
                return this;
            }

            public State SetPathFindingParams(VehiclePathFindingParams pathFindingParams) {
                m_pathFindingParams = pathFindingParams;
                return this;
            }

            public State SetDisruptionByDistance(params byte[] disruptionByDistance) {
                m_disruptionByDistance = disruptionByDistance;
                return this;
            }

            public State AddAttachment(AttachmentProto attachment) {
                m_attachments.Add(attachment);
                return this;
            }

            public State SetDumpingDistance(RelTile1i min, RelTile1i max) => this;

            /// <summary>
            /// The size is dropped, so every truck this stub builds has a default (zero) entity
            /// size. The game's builder turns these meters into the truck's size.
            /// </summary>
            public State SetSizeInMeters(double length, double width, double height) => this;

            public State SetWheelDiameter(RelTile1f diameter) => this;

            public State SetPrefabPath(string path) => this;

            public State SetCustomIconPath(string path) => this;

            public State SetTerrainContactPointsOffsets(RelTile2f front, RelTile2f rear) => this;

            public State SetDumpedThicknessByDistanceMeters(params float[] thickness) => this;

            public State SetSteeringWheelsSubmodelPaths(params string[] paths) => this;

            public State SetStaticWheelsSubmodelPaths(params string[] paths) => this;

            public State SetTracksParameters(string left, string right, RelTile1f length, RelTile1f spacing) => this;

            public State AddDustSource(DynamicEntityDustParticlesSpec spec) => this;

            public State AddExhaustSources(Option<VehicleExhaustParticlesSpec> spec) => this;

            public State SetEngineSound(string path) => this;

            /// <summary>Builds the truck, with no product type of its own, and adds it to the database.</summary>
            public TruckProto BuildAndAdd() {
                Proto.Str strings = Proto.CreateStrFromLocalized(m_id, Loc.Str(m_id + "__name", m_name, "vehicle name"), m_description);
                var truck = new TruckProto(m_id, strings, m_costs.MapToEntityCosts(m_registrator), m_drivingData,
                    m_pathFindingParams, new Quantity(m_capacity), m_fuelTank(new FuelTankProtoBuilder(m_registrator.PrototypesDb)),
                    m_disruptionByDistance, m_vehicleGroup, m_durationToBuild, m_transferDurationScale, m_attachments, null);
                m_registrator.PrototypesDb.Add(truck);
                return truck;
            }
        }
    }
}

namespace Mafi.Core.Vehicles {
    public sealed class VehicleGroupProto : Proto {
        public VehicleGroupProto(ID id, Str strings) : base(id, strings) { }
    }

    public sealed class DrivingData {
        public readonly RelTile1f SpeedForward;
        public readonly RelTile1f SpeedBackward;
        public readonly Percent FuelToUseAtFullSpeed;
        public readonly RelTile1f DrivingAcceleration;
        public readonly RelTile1f BrakingAcceleration;
        public readonly AngleDegrees1f SteeringAngleMax;
        public readonly AngleDegrees1f SteeringAngleMin;
        public readonly Fix32 AnimationSpeedMultiplier;
        public readonly RelTile1f DistanceBetweenFront;
        public readonly RelTile1f DistanceBetweenRear;
        public readonly Fix32 GroundPressure;
        public readonly RelTile1f ClearanceMaximum;

        public DrivingData(RelTile1f speedForward, RelTile1f speedBackward, Percent fuelToUseAtFullSpeed,
            RelTile1f drivingAcceleration, RelTile1f brakingAcceleration, AngleDegrees1f steeringAngleMax,
            AngleDegrees1f steeringAngleMin, Fix32 animationSpeedMultiplier, RelTile1f distanceBetweenFront,
            RelTile1f distanceBetweenRear, Fix32 groundPressure = default, RelTile1f clearanceMaximum = default) {
            SpeedForward = speedForward;
            SpeedBackward = speedBackward;
            FuelToUseAtFullSpeed = fuelToUseAtFullSpeed;
            DrivingAcceleration = drivingAcceleration;
            BrakingAcceleration = brakingAcceleration;
            SteeringAngleMax = steeringAngleMax;
            SteeringAngleMin = steeringAngleMin;
            AnimationSpeedMultiplier = animationSpeedMultiplier;
            DistanceBetweenFront = distanceBetweenFront;
            DistanceBetweenRear = distanceBetweenRear;
            GroundPressure = groundPressure;
            ClearanceMaximum = clearanceMaximum;
        }
    }

    public sealed class VehicleExhaustParticlesSpec {
        public VehicleExhaustParticlesSpec(string[] exhaustParticlesRelPath, float size, float velocity, float rate,
            float startSize, float lifetime) { }
    }
}
