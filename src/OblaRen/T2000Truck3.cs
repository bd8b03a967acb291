/*
 * Defines a heavy truck with the T2 truck look. It has a capacity of 2000, a 50-unit FuelGas tank
 * with a 16000-second base duration, and tank, flat bed and dump attachments. The constructor
 * first sets up the localized description template. RegisterData then builds the prototype through
 * the registrator's TruckProtoBuilder, which adds it to the database, and makes it buildable in
 * all three vehicle depots. The fuel tank is not built directly: CreateFuelTank returns a function
 * that the truck builder receives.
 */
using Mafi;
using Mafi.Base;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Factory;
using Mafi.Core.Mods;
using Mafi.Core.PathFinding;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles;
using Mafi.Core.Vehicles.Trucks;
using Mafi.Localization;
using System;

namespace OblaRen;

sealed class T2000Truck3 : IModData
{
    /// <summary>
    /// Also inserted as {0} in the description text.
    /// </summary>
    private const int T3_CAPACITY = 2000; // 从指定预设继承容量
    /// <summary>
    /// Fuel tank size.
    /// </summary>
    private const int T3_FUEL_TANK = 50; // 从指定预设继承燃料箱容量
    /// <summary>
    /// Base fuel duration in seconds; 16000 seconds is about 4.4 hours.
    /// </summary>
    private const int T3_DURATION = 16000;

    public void RegisterData(ProtoRegistrator registrator)
    {
        
        TruckProtoBuilder builder = registrator.TruckProtoBuilder;
        
        // 创建自定义矿车
        TruckProto customTruck = this.CreateT2LookalikeT3Truck(builder, registrator);
        
        // 将新矿车添加到所有相关车辆车间
        VehicleDepotBaseProto vehiclesDepotProto = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot);
        vehiclesDepotProto.AddBuildableEntity(customTruck);
        
        // The same prototype instance is added to each of the three depots, so any of them can
        // build it.
        VehicleDepotBaseProto vehiclesDepotT2Proto = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT2);
        vehiclesDepotT2Proto.AddBuildableEntity(customTruck);
        
        VehicleDepotBaseProto vehiclesDepotT3Proto = registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepotT3);
        vehiclesDepotT3Proto.AddBuildableEntity(customTruck);
    }

    /// <summary>
    /// Captures the tank settings and returns a function, so the tank is built only from whatever
    /// FuelTankProtoBuilder the truck builder passes in.
    /// </summary>
    Func<FuelTankProtoBuilder, FuelTankProto> CreateFuelTank(
        DynamicEntityProto.ID vehicleId,
        Duration reserve,
        ProductProto.ID fuelProductId,
        Quantity tankSize,
        Duration baseDuration)
    {
        return tb =>
        {
            // 燃料箱配置
            FuelTankProtoBuilder.State state = tb.Start(vehicleId)
                .SetReserve(reserve)
                .SetProduct(fuelProductId, tankSize, baseDuration);
            
            // 柴油需要设置废气产品
            if (fuelProductId == Ids.Products.Diesel) 
            {
                // Only Diesel takes this branch, so this FuelGas truck skips it; when it is taken,
                // the ratio is 0 percent.
                state = state.SetWasteProduct(Ids.Products.PollutedAir, DIESEL_POLLUTION_RATIO);
            }
            
            return state.BuildTank();
        };
    }

    /// <summary>
    /// Builds the truck in one chain. The fuel tank comes from CreateFuelTank, exhaust comes from
    /// the two named prefab submodels, and three attachments follow: fluid products go in the tank,
    /// countable products go on the flat bed, and a dump attachment is added as well.
    /// </summary>
    TruckProto CreateT2LookalikeT3Truck(TruckProtoBuilder builder, ProtoRegistrator registrator)
    {
        // This must match the id string in the constructor, because the description key and the
        // attachment ids are built from it.
        DynamicEntityProto.ID truckId = new DynamicEntityProto.ID("T2000Truck3");
        VehicleGroupProto vehicleGroup = registrator.PrototypesDb.GetOrThrow<VehicleGroupProto>(Ids.VehicleGroups.TrucksT2);
        // The reserve is 2 minutes of fuel, out of a 50-unit FuelGas tank.
        Func<FuelTankProtoBuilder, FuelTankProto> fuelTank = CreateFuelTank(truckId, 2.Minutes(), Ids.Products.FuelGas, new Quantity(T3_FUEL_TANK), T3_DURATION.Seconds());

        // Exhaust emitted from the two named submodels of the prefab.
        Option<VehicleExhaustParticlesSpec> vehicleExhaustParticlesSpec = new VehicleExhaustParticlesSpec(new string[] { "Exhaust_left", "Exhaust_right" }, 12f, 32f, 100f, 3f, 5f);

        // BuildAndAdd registers the prototype and returns it for the depot calls. The description
        // fills {0} with 2000 and {1} with 2. Its key is the truck id plus "_formatted".
        return builder.Start("超级运载矿车", truckId)
            .SetVehicleGroup(vehicleGroup) // 使用T2大卡车车队，以便于分配司机
            .Description(LocalizationManager.CreateAlreadyLocalizedStr($"{truckId.ToString()}_formatted", truckDesc.Format(T3_CAPACITY.ToString(), "2").Value))
            .SetCosts(Costs.Vehicles.TruckT1) // 从指定预设继承制造成本
            .SetDurationToBuild(40.Seconds()) // 从指定预设继承
            .SetCapacity(T3_CAPACITY) // 从指定预设继承容量
            .SetTransferDurationScale(T3_TRANSFER_SCALE) // 缩放装载时间
            .SetDumpingDistance(2.Tiles(), 20.Tiles())
            .SetSizeInMeters(10.0, 2.5, 2.0) // 从指定预设继承尺寸
            .SetWheelDiameter(0.78.Meters()) // 从指定预设继承
            .SetPrefabPath("Assets/Base/Vehicles/ModularTruck/TruckBase.prefab")
            .SetCustomIconPath("Assets/EVVANOR_dx/Icons/1b133bbb-b095-452a-8e0f-c75ac1cad619.png")
            .SetDrivingData(new DrivingData( // 从指定预设继承驾驶参数
                0.7.Tiles(),
                0.5.Tiles(),
                50.Percent(),
                0.018.Tiles(),
                0.06.Tiles(), 
                60.Degrees(), 
                15.Degrees(),
                3.0.ToFix32(), 
                1.5.Tiles(), 
                1.5.Tiles()
            ))
            .SetPathFindingParams(new VehiclePathFindingParams(3.Tiles(), SteepnessPathability.SlightSlopeAllowed, HeightClearancePathability.TwoTiles, 100.Percent()))
            .SetDisruptionByDistance(22, 10)
            .SetTerrainContactPointsOffsets(new RelTile2f(4.6.Meters(), 1.1.Meters()), new RelTile2f(1.0.Meters(), 1.1.Meters()))
            .SetDumpedThicknessByDistanceMeters(new float[]
            {
                1.5f,
                1.5f,
                1.2f,
                0.8f
            })
            .SetSteeringWheelsSubmodelPaths(new string[]
            {
                "wheel_front_left",
                "wheel_front_right"
            })
            .SetStaticWheelsSubmodelPaths(new string[]
            {
                "wheel_middle_left",
                "wheel_middle_right",
                "wheel_back1_left",
                "wheel_back1_right",
                "wheel_back2_left",
                "wheel_back2_right"
            })
            .SetFuelTank(fuelTank)
            .AddDustSource(new DynamicEntityDustParticlesSpec(
                "Assets/Base/Vehicles/Dust/VehicleDustParticleSystem.prefab", 
                1.8f, 
                new RelTile3f(Fix32.Zero, Fix32.Zero, Fix32.Zero), 
                50f, 
                0.3.Tiles(), 
                0.0f
            ))
            .AddExhaustSources(vehicleExhaustParticlesSpec) // 继承预设
            .SetEngineSound("Assets/Base/Vehicles/ModularTruck/Audio/Engine.prefab") // 继承预设
            .AddAttachment(new TankAttachmentProto(
                    new Proto.ID(truckId.ToString() + "_Tank"),
                    p => p is FluidProductProto,
                    new TankAttachmentProto.Gfx(
                        "Assets/Base/Vehicles/ModularTruck/T2-tank.prefab", 
                        "icons", 
                        "T2-tank", 
                        ColorRgba.Gray, 
                        ColorRgba.DarkGray
                ),
                false))
            .AddAttachment(new FlatBedAttachmentProto( // 继承预设
                new Proto.ID(truckId.ToString() + "_FlatBed"),
                p => p is CountableProductProto,
                new FlatBedAttachmentProto.Gfx(
                    FlatBedAttachmentProto.Gfx.ProductOffsetsTruckT2(),
                    "Assets/Base/Vehicles/ModularTruck/Truck_Flat.prefab",
                    ""
            ),
            true))
            .AddAttachment(new DumpAttachmentProto(
                    new Proto.ID(truckId.ToString() + "_Dump"), // 继承预设
                    new DumpAttachmentProto.Gfx(
                        "Assets/Base/Vehicles/ModularTruck/Truck_Dump.prefab", 
                        "Object010/PileSmooth", 
                        "Object010/PileRough", 
                        LoosePileTextureParams.Default, 
                        new Vector3f(2.6.ToFix32(), 0.2.ToFix32(), Fix32.Zero), // 继承预设
                        new Vector3f(2.6.ToFix32(), 1.9.ToFix32(), Fix32.Zero) // 继承预设
                    )
            ))
            .BuildAndAdd();
    }
    
    /// <summary>
    /// Zero, so the diesel waste branch in CreateFuelTank would add no pollution.
    /// </summary>
    private static readonly Percent DIESEL_POLLUTION_RATIO = 0.Percent(); // 污染处理.
    /// <summary>
    /// Fix32.Quarter is 0.25, so a transfer that would take 8 seconds takes 2.
    /// </summary>
    private static readonly Fix32 T3_TRANSFER_SCALE = Fix32.Quarter; // 装载时间区间两侧缩放倍数(低于 1:加速 大于 1:减速)

    // 使用代码来注册本地化字符串.
    readonly LocStr2 truckDesc;

    /// <summary>
    /// Creates the description template once per instance, before RegisterData formats it. Its key
    /// is the truck id plus "__desc".
    /// </summary>
    public T2000Truck3()
    {
        DynamicEntityProto.ID truckId = new DynamicEntityProto.ID("T2000Truck3");
        this.truckDesc = Loc.Str2(truckId.ToString() + "__desc", "T2外观的重载卡车，容量{0}。可通过高度≥{1}的运输设施。主要用于运输大量矿石,不要用于城市物流使用.", "");
    }
}
