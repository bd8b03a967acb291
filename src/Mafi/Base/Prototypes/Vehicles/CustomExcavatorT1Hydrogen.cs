/*
 * Registers a hydrogen-fuelled copy of the tier-1 excavator with a 600 dig capacity and its own
 * fuel tank, and makes it buildable at the vehicle depot. RegisterData copies most settings from
 * the registered ExcavatorT1 prototype, so that prototype must already be in the database or
 * GetOrThrow throws.
 */
using Mafi;
using Mafi.Core;
using Mafi.Core.Entities.Dynamic;
using Mafi.Core.Prototypes;
using Mafi.Core.PathFinding;
using Mafi.Core.Products;
using Mafi.Core.Buildings.VehicleDepots;
using Mafi.Localization;
using Mafi.Core.Mods;
using Mafi.Core.Vehicles.Excavators;
using Mafi.Core.Vehicles.Trucks;
namespace Mafi.Base.Prototypes.Vehicles;

internal class CustomExcavatorT1Hydrogen : IModData
{
	private const int DIG_CAPACITY = 600;

	private const int TANK_CAPACITY = 200;

	private const int FUEL_DURATION = 7200;

	private const string EXCAVATOR_BASE_ID = "CustomExcavator_T1_Hydrogen_600Capacity";

	public void RegisterData(ProtoRegistrator registrator)
	{
		ExcavatorProto proto = registrator.PrototypesDb.GetOrThrow<ExcavatorProto>(Ids.Vehicles.ExcavatorT1);
		ExcavatorProto.ID id = new ExcavatorProto.ID(EXCAVATOR_BASE_ID);
		DynamicEntityProto.ID tankId = new DynamicEntityProto.ID("CustomExcavator_T1_Hydrogen_600Capacity_FuelTank");
		// The tank holds 200 hydrogen, which lasts 7200 seconds, and keeps a 5-minute reserve; the
		// null waste product at 0 percent gives it no emission.
		FuelTankProto fuelTankProto = new Mafi.Core.Entities.Dynamic.FuelTankProtoBuilder(registrator.PrototypesDb).Start(tankId).SetReserve(5.Minutes())
			.SetProduct(Ids.Products.Hydrogen, new Quantity(TANK_CAPACITY), FUEL_DURATION.Seconds())
			.SetWasteProduct(null, 0.Percent())
			.BuildTank();
		// When proto costs are disabled, the build time drops from 100 seconds to a single tick.
		Duration duration = (registrator.DisableAllProtoCosts ? Duration.OneTick : 100.Seconds());
		// The truck filter accepts trucks that have no product type yet or whose product type is
		// loose product.
		ExcavatorProto newProto = new ExcavatorProto(id, proto.Strings, proto.EntitySize, Costs.Vehicles.ExcavatorT1.MapToEntityCosts(registrator), proto.DrivingData, proto.RotatingCabinDriverProto, new Quantity(DIG_CAPACITY), proto.MinMiningDistance, proto.MaxMiningDistance, proto.MinedThicknessByDistance, proto.MineAnimations, proto.DumpAnimations, fuelTankProto, proto.PathFindingParams, proto.DisruptionByDistance, duration, (TruckProto t) => !t.ProductType.HasValue || t.ProductType.Value == LooseProductProto.ProductType, proto.Graphics, Option<DrivingEntityProto>.None, 1, proto.MaxMiningOceanDepth);
		// The prototype is added to the database before the depot lists it, so the depot holds a
		// prototype that is already registered.
		registrator.PrototypesDb.Add(newProto);
		registrator.PrototypesDb.GetOrThrow<VehicleDepotProto>(Ids.Buildings.VehiclesDepot).AddBuildableEntity(newProto);
	}
}
