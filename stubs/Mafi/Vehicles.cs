// Stand-in for the game's API (its Mafi.* assemblies): excavators, trucks, their attachments,
// path finding and depots. Graphics-only values are accepted and kept nowhere, or kept as plain
// objects where an excavator copies them from another.
using System;
using System.Collections.Generic;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Factory;
using Mafi.Core.PathFinding;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Core.Roads;

namespace Mafi.Core.Vehicles.Excavators {
    using Mafi.Core.Vehicles.Trucks;

    public sealed class ExcavatorProto : DrivingEntityProto {
        public object RotatingCabinDriverProto { get; }

        public RelTile1i MinMiningDistance { get; }

        public RelTile1i MaxMiningDistance { get; }

        public ThicknessTilesF[] MinedThicknessByDistance { get; }

        public object MineAnimations { get; }

        public object DumpAnimations { get; }

        public Duration FuelRefuelCooldown { get; }

        /// <summary>Whether this excavator loads the given truck.</summary>
        public Func<TruckProto, bool> MainTransport { get; }

        public object Graphics { get; }

        public Option<DrivingEntityProto> NextTier { get; }

        public int Tier { get; }

        public ThicknessTilesF MaxMiningOceanDepth { get; }

        public ExcavatorProto(ID id, Str strings, RelTile3f entitySize, EntityCosts costs, DrivingData drivingData,
            object rotatingCabinDriver, Quantity capacity, RelTile1i minDistanceForMining,
            RelTile1i maxDistanceForMining, ThicknessTilesF[] minedThicknessByDistance, object mineAnimations,
            object dumpAnimations, Option<FuelTankProto> fuelTank, VehiclePathFindingParams pathFindingParams,
            byte[] disruptionByDistance, Duration fuelRefuelCooldown, Func<TruckProto, bool> mainTransport,
            object graphics, Option<DrivingEntityProto> nextTier, int tier, ThicknessTilesF maxDiggingOceanDepth)
            : base(id, strings, entitySize, disruptionByDistance, costs, drivingData, pathFindingParams, capacity, fuelTank) {
            RotatingCabinDriverProto = rotatingCabinDriver;
            MinMiningDistance = minDistanceForMining;
            MaxMiningDistance = maxDistanceForMining;
            MinedThicknessByDistance = minedThicknessByDistance;
            MineAnimations = mineAnimations;
            DumpAnimations = dumpAnimations;
            FuelRefuelCooldown = fuelRefuelCooldown;
            MainTransport = mainTransport;
            Graphics = graphics;
            NextTier = nextTier;
            Tier = tier;
            MaxMiningOceanDepth = maxDiggingOceanDepth;
        }
    }
}

namespace Mafi.Core.Vehicles.Trucks {
    public sealed class TruckProto : DrivingEntityProto {
        public VehicleGroupProto VehicleGroup { get; }

        public Duration DurationToBuild { get; }

        public Fix32 TransferDurationScale { get; }

        public IReadOnlyList<AttachmentProto> Attachments { get; }

        /// <summary>None for a truck that takes its product type from its attachments.</summary>
        public ProductType? ProductType { get; }

        public bool IsAmphibious => VehicleGroup.Id == Mafi.Base.Ids.VehicleGroups.TrucksAmphibious;

        public TruckProto(ID id, Str strings, EntityCosts costs, DrivingData drivingData,
            VehiclePathFindingParams pathFindingParams, Quantity capacity, Option<FuelTankProto> fuelTank,
            byte[] disruptionByDistance, VehicleGroupProto vehicleGroup, Duration durationToBuild,
            Fix32 transferDurationScale, IReadOnlyList<AttachmentProto> attachments, ProductType? productType)
            : base(id, strings, default, disruptionByDistance, costs, drivingData, pathFindingParams, capacity, fuelTank) {
            VehicleGroup = vehicleGroup;
            DurationToBuild = durationToBuild;
            TransferDurationScale = transferDurationScale;
            Attachments = attachments;
            ProductType = productType;
        }
    }

    public abstract class AttachmentProto {
        public Proto.ID Id { get; }

        protected AttachmentProto(Proto.ID id) {
            Id = id;
        }
    }

    public sealed class TankAttachmentProto : AttachmentProto {
        public Predicate<ProductProto> CanHold { get; }

        public TankAttachmentProto(Proto.ID id, Predicate<ProductProto> canHold, Gfx graphics, bool Optional) : base(id) {
            CanHold = canHold;
        }

        public sealed class Gfx {
            public Gfx(string prefabPath, string iconsPath, string iconName, ColorRgba color, ColorRgba secondaryColor,
                string customIconPath = null, Func<ProductProto, ColorRgba> colorOverride = null) { }
        }
    }

    public sealed class FlatBedAttachmentProto : AttachmentProto {
        public Predicate<ProductProto> CanHold { get; }

        public FlatBedAttachmentProto(Proto.ID id, Predicate<ProductProto> canHold, Gfx graphics, bool Root) : base(id) {
            CanHold = canHold;
        }

        public sealed class Gfx {
            public Gfx(Vector3f[] productOffsets, string prefabPath, string shelfPath, string customIconPath = null,
                Func<ProductProto, ColorRgba> colorOverride = null) { }

            public static Vector3f[] ProductOffsetsTruckT2() => new Vector3f[0];

            public static Vector3f[] ProductOffsetsTruckAmp() => new Vector3f[0];
        }
    }

    public sealed class DumpAttachmentProto : AttachmentProto {
        public DumpAttachmentProto(Proto.ID id, Gfx graphics) : base(id) { }

        public sealed class Gfx {
            public Gfx(string prefabPath, string smoothPilePath, string roughPilePath, LoosePileTextureParams textureParams,
                Vector3f pileMin, Vector3f pileMax) { }

            public Gfx(string prefabPath, string smoothPilePath, string roughPilePath, LoosePileTextureParams textureParams,
                string pileParentPath) { }
        }
    }
}

namespace Mafi.Core.PathFinding {
    public enum SteepnessPathability { Flat, SlightSlopeAllowed, Medium, Pathable40, Steep }

    public enum HeightClearancePathability { Pathable30, Pathable40, Medium, T2, T3, TwoTiles, AboveElectricPoles }

    public sealed class VehiclePathFindingParams {
        public readonly RelTile1i Size;
        public readonly SteepnessPathability SteepnessPathability;
        public readonly HeightClearancePathability HeightClearance;
        public readonly Percent PathabilityRequired;
        public readonly RoadLaneType LaneType;
        public readonly ThicknessTilesF HeightMin;

        public VehiclePathFindingParams(RelTile1i size, SteepnessPathability steepnessPathability,
            HeightClearancePathability heightClearance, Percent pathabilityRequired,
            RoadLaneType laneType = default, ThicknessTilesF heightMin = default) {
            Size = size;
            SteepnessPathability = steepnessPathability;
            HeightClearance = heightClearance;
            PathabilityRequired = pathabilityRequired;
            LaneType = laneType;
            HeightMin = heightMin;
        }
    }
}

namespace Mafi.Core.Roads {
    public enum RoadLaneType { Basic, OneWay, RightOrLeft, SmallTwoWay, Cargo, HighSpeed }
}

namespace Mafi.Core.Factory {
    public sealed class LoosePileTextureParams {
        public static readonly LoosePileTextureParams Default = new LoosePileTextureParams();
    }
}

namespace Mafi.Core.Buildings.VehicleDepots {
    public abstract class VehicleDepotBaseProto : Proto {
        private readonly List<DynamicGroundEntityProto> m_buildableEntities = new();

        /// <summary>The vehicles this depot offers, in the order they were added.</summary>
        public IReadOnlyList<DynamicGroundEntityProto> BuildableEntities => m_buildableEntities;

        protected VehicleDepotBaseProto(ID id, Str strings) : base(id, strings) { }

        public void AddBuildableEntity(DynamicGroundEntityProto entity) {
            m_buildableEntities.Add(entity);
        }
    }

    public sealed class VehicleDepotProto : VehicleDepotBaseProto {
        public VehicleDepotProto(ID id, Str strings) : base(id, strings) { }
    }
}
