/*
 * Registers a tier-one excavator variant that copies most settings of the base ExcavatorT1
 * prototype but has a capacity of 700 and burns SynfuelLiquid from its own tank. RegisterData
 * reads ExcavatorT1 and VehiclesDepot with GetOrThrow, so both must already be registered. It then
 * adds the new prototype to the database and makes it buildable in the first vehicle depot only.
 */
using System;
using Mafi;
using Mafi.Base;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Core.Vehicles.Trucks;
using Mafi.Core.Products;

namespace OblaRen;

sealed class CustomExcavatorT1Synfuel : IModData {
	public void RegisterData(ProtoRegistrator registrator) {
		ExcavatorProto prototype = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorT1);
		DynamicEntityProto.ID excavatorBaseId = new DynamicEntityProto.ID(EXCAVATOR_BASE_ID); // 车辆名称
		DynamicEntityProto.ID synfuelTankId = new DynamicEntityProto.ID("CustomExcavator_T1_Synfuel_700Capacity_FuelTank"); // 燃料箱名称
		// Lets the excavator load trucks that have no fixed product type, or whose type is loose
		// products; a truck fixed to any other type is rejected.
		Func<TruckProto, bool> truckFilter = t => !t.ProductType.HasValue || t.ProductType.Value == LooseProductProto.ProductType; // 过滤器
		// The tank holds 160 synfuel with a base duration of 6600 seconds and a 5-minute reserve,
		// and it emits PollutedAir as waste at 5 percent.
		FuelTankProto fuelTankProto = new FuelTankProtoBuilder(registrator.PrototypesDb).Start(synfuelTankId).SetReserve(5.Minutes()).SetProduct(SynfuelId, new Quantity(TANK_CAPACITY), FUEL_DURATION.Seconds()).SetWasteProduct(Ids.Products.PollutedAir, 5.Percent()).BuildTank(); // 燃料箱构建
		Duration duration = registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds(); // 制造耗时
		// 使用新构造函数
		ExcavatorProto excavatorProto = new ExcavatorProto(excavatorBaseId, prototype.Strings, prototype.EntitySize, Costs.Vehicles.ExcavatorT1.MapToEntityCosts(registrator), prototype.DrivingData, prototype.RotatingCabinDriverProto, new Quantity(DIG_CAPACITY), prototype.MinMiningDistance, prototype.MaxMiningDistance, prototype.MinedThicknessByDistance, prototype.MineAnimations,prototype.DumpAnimations, Option<FuelTankProto>.Some(fuelTankProto), prototype.PathFindingParams, prototype.DisruptionByDistance, duration, truckFilter, prototype.Graphics, Option<DrivingEntityProto>.None, 1, prototype.MaxMiningOceanDepth); // 矿车制造.
		registrator.PrototypesDb.Add<ExcavatorProto>(excavatorProto, false); // 注册新车辆
		registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot).AddBuildableEntity(excavatorProto);// 注册到车间
	}
	private const int DIG_CAPACITY = 700;
	private const int TANK_CAPACITY = 160;
	private const int FUEL_DURATION = 6600;
	private const string EXCAVATOR_BASE_ID = "CustomExcavator_T1_Synfuel_700Capacity";
	private static readonly ProductProto.ID SynfuelId = new ProductProto.ID("SynfuelLiquid");
};
