/*
 * Registers a 180-capacity diesel truck prototype and makes it buildable at the vehicles depot.
 * RegisterData configures the truck through the registrator's TruckProtoBuilder chain: costs,
 * build time, size, driving and path-finding data, visuals, sounds, and three attachments (a tank
 * for fluid products, a flatbed for countable products, and a dump body). The fuel tank is passed
 * as a function from CreateFuelTankFunc, which the builder calls with its own
 * FuelTankProtoBuilder. BuildAndAdd must run first, because the depot registration uses the proto
 * it returns.
 */
using System;
using Mafi;
using Mafi.Base;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Factory;
using Mafi.Core.Mods;
using Mafi.Core.PathFinding;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Core.Roads;
using Mafi.Core.Vehicles;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Core.Vehicles.Trucks;
using Mafi.Localization;

namespace OblaRen.Prototypes.Vehicles;

/// <summary>
/// 注册超大型柴油卡车 - 容量180超大型卡车
/// </summary>
internal class CustomLargeDieselTruck : IModData {

  // 车辆ID
  private const string TRUCK_ID_STR = "TruckBase_Legacy";
  
  // 车辆属性
  private const int TRUCK_CAPACITY = 180;
  /// <summary>
  /// Tank size in diesel units; it goes into the Quantity in CreateFuelTankFunc and into the "L"
  /// figure of the description.
  /// </summary>
  private const int TANK_CAPACITY = 25;
  /// <summary>
  /// Seconds one full tank lasts. The description shows this with integer division, so 1380 / 60 =
  /// 23 minutes, while a value such as 1410 would also show 23.
  /// </summary>
  private const int FUEL_DURATION_SECONDS = 1380;
  /// <summary>
  /// Used only when registrator.DisableAllProtoCosts is false; otherwise the truck builds in one
  /// tick.
  /// </summary>
  private const int BUILD_SECONDS = 120;
  
  // 柴油相关常量
  private static readonly Percent DIESEL_POLLUTION_RATIO = 100.Percent();
  /// <summary>
  /// Fix32.Quarter is one quarter, given to SetTransferDurationScale as the scale for transfer
  /// durations.
  /// </summary>
  private static readonly Fix32 DURATION_SCALE_T3 = Fix32.Quarter;

  /// <summary>
  /// Builds the truck proto, adds it to the prototype database, then registers it with the depot,
  /// which needs the returned truckProto.
  /// </summary>
  public void RegisterData(ProtoRegistrator registrator) {
    
    // 创建车辆ID
    var vehicleId = new DynamicEntityProto.ID(TRUCK_ID_STR);

    // 创建油箱配置
    System.Func<FuelTankProtoBuilder, FuelTankProto> createFuelTank = CreateFuelTankFunc(vehicleId);

    // The description text interpolates the constants above, so it follows any change to capacity,
    // tank size or fuel duration. SetVehicleGroup uses GetOrThrow, so the TrucksT3 group must
    // already be registered.
    TruckProto truckProto = registrator.TruckProtoBuilder
      .Start("大型柴油卡车", vehicleId)
      .Description(Loc.Str("TruckBase_Legacy__desc", 
        $"超大型柴油卡车\n容量：{TRUCK_CAPACITY}\n油箱：{TANK_CAPACITY}L\n续航：{FUEL_DURATION_SECONDS / 60} 分钟",
        "vehicle description"))
      .SetCosts(Costs.Vehicles.TruckT1)
      .SetDurationToBuild(registrator.DisableAllProtoCosts ? Duration.OneTick : BUILD_SECONDS.Seconds())
      .SetCapacity(TRUCK_CAPACITY)
      .SetCustomIconPath("Assets/Vehicles/Legacy/LargeTruck.png")
      .SetTransferDurationScale(DURATION_SCALE_T3)
      .SetDumpingDistance(3.Tiles(), 8.Tiles())
      .SetSizeInMeters(10.0, 2.5, 2.0)
      .SetWheelDiameter(0.78.Meters())
      .SetDrivingData(new DrivingData(
        1.0.Tiles(),
        0.6.Tiles(),
        50.Percent(),
        0.06.Tiles(),
        0.1.Tiles(),
        60.Degrees(),
        25.Degrees(),
        2.5.ToFix32(),
        2.3.Tiles(),
        0.5.Tiles()))
      .SetPathFindingParams(new VehiclePathFindingParams(
        3.Tiles(),
        SteepnessPathability.Medium,
        HeightClearancePathability.Medium,
        100.Percent(),
        RoadLaneType.RightOrLeft))
      .SetDisruptionByDistance(new byte[] { 22, 10 })
      .SetPrefabPath("Assets/Vehicles/Legacy/TruckBase.prefab")
      .SetTerrainContactPointsOffsets(
        new RelTile2f(4.6.Meters(), 1.1.Meters()),
        new RelTile2f(1.0.Meters(), 1.1.Meters()))
      .SetSteeringWheelsSubmodelPaths(new[] { "wheel_front_left", "wheel_front_right" })
      .SetStaticWheelsSubmodelPaths(new[] { "wheel_middle_left", "wheel_middle_right", "wheel_back1_left", "wheel_back1_right", "wheel_back2_left", "wheel_back2_right" })
      .SetDumpedThicknessByDistanceMeters(new float[] { 1.5f, 1.2f, 0.6f, 0.4f })
      .SetFuelTank(createFuelTank)
      .AddDustSource(new DynamicEntityDustParticlesSpec(
        "Assets/Base/Vehicles/Dust/VehicleDustParticleSystem.prefab",
        1.8f,
        new RelTile3f(Fix32.Zero, Fix32.Zero, Fix32.Zero),
        50.0f,
        0.3.Tiles(),
        0f
      ))
      .AddExhaustSources(
        Option.Some(new VehicleExhaustParticlesSpec(
          new string[] { "Exhaust_left", "Exhaust_right" },
          12.0f,
          32.0f,
          100.0f,
          3.0f,
          5.0f))
      )
      .SetEngineSound("Assets/Base/Vehicles/ModularTruck/Audio/Engine.prefab")
      .AddAttachment(new TankAttachmentProto(
        new Proto.ID($"{TRUCK_ID_STR}_AttachmentTank"),
        x => x is FluidProductProto,
        new TankAttachmentProto.Gfx(
          "Assets/Base/Vehicles/ModularTruck/T2-tank.prefab",
          "icons", "T2-tank",
          ColorRgba.Gray, ColorRgba.DarkGray, null, null),
        false))
      .AddAttachment(new FlatBedAttachmentProto(
        new Proto.ID($"{TRUCK_ID_STR}_AttachmentFlatBed"),
        x => x is CountableProductProto,
        new FlatBedAttachmentProto.Gfx(
          FlatBedAttachmentProto.Gfx.ProductOffsetsTruckT2(),
          "Assets/Base/Vehicles/ModularTruck/Truck_Flat.prefab",
          "", null, null),
        true))
      .AddAttachment(new DumpAttachmentProto(
        new Proto.ID($"{TRUCK_ID_STR}_AttachmentDump"),
        new DumpAttachmentProto.Gfx(
          "Assets/Base/Vehicles/ModularTruck/Truck_Dump.prefab",
          "Object010/PileSmooth",
          "Object010/PileRough",
          LoosePileTextureParams.Default,
          new Vector3f(2.6.ToFix32(), 0.2.ToFix32(), Fix32.Zero),
          new Vector3f(2.6.ToFix32(), 1.9.ToFix32(), Fix32.Zero)
        )))
      .SetVehicleGroup(registrator.PrototypesDb.GetOrThrow<VehicleGroupProto>(Ids.VehicleGroups.TrucksT3))
      .BuildAndAdd();

    // GetOrThrow throws if the vehicles depot proto is missing. Adding the truck here lets that
    // depot build it.
    registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot).AddBuildableEntity(truckProto);
  }

  /// <summary>
  /// Returns a function instead of a finished tank, so the truck builder supplies the
  /// FuelTankProtoBuilder when it builds the tank. The tank is tied to the same vehicleId as the
  /// truck.
  /// </summary>
  private System.Func<FuelTankProtoBuilder, FuelTankProto> CreateFuelTankFunc(DynamicEntityProto.ID vehicleId) {
    // The tank keeps a two-minute reserve, burns 25 diesel over 1380 seconds, and emits polluted
    // air at a 100% ratio to the diesel used.
    return tb => tb.Start(vehicleId)
      .SetReserve(2.Minutes())
      .SetProduct(Ids.Products.Diesel, new Quantity(TANK_CAPACITY), FUEL_DURATION_SECONDS.Seconds())
      .SetWasteProduct(Ids.Products.PollutedAir, DIESEL_POLLUTION_RATIO)
      .BuildTank();
  }
}
