/*
 * Kinds of grade-driven values and locks that IGradeAffector reports and checks. They are grouped
 * by what they tune: location, player, inventory, car shop and craft, the body, chassis and engine
 * places, units, managers, and each boost or power-up kind. Most groups list cooldown, working
 * time and amount settings side by side.
 */
namespace Assets.Scripts.Game.Configs
{
    public enum GradeLockType
    {
        Location,

        PlayerDetailsGrade,
        PlayerUnitCount,

        InventorySize,
        InventoryTear,

        CarShopSize,
        CarShopTier,

        CarCraftSize,
        CarCraftTime,
        CarCraftAvailableTier,

        /// <summary>
        /// Each place kind repeats the same four settings in the same order: Size, Time, Price and
        /// Tear.
        /// </summary>
        PlaceBodySize,
        PlaceBodyTime,
        PlaceBodyPrice,
        PlaceBodyTear,
        PlaceChassisSize,
        PlaceChassisTime,
        PlaceChassisPrice,
        PlaceChassisTear,
        PlaceEngineSize,
        PlaceEngineTime,
        PlaceEnginePrice,
        PlaceEngineTear,

        UnitProducedResource,
        UnitBillingTime,
        UnitSalary,
        UnitSalaryTime,

        ManagerPriceModifier,
        ManagerSalary,
        ManagerSalaryTime,
        ManagerTimeWithoutSalary,

        AutoProduceBoosDetailsCount,
        AutoProduceBoostCooldownTime,
        AutoProduceBoostProduceTime,
        AutoProduceBoostWorkingTime,

        TapBoostCooldownTime,
        TapBoostIncrement,
        TapBoostModifier,
        TapBoostWorkingTime,

        UnitBoostCooldownTime,
        UnitBoostIncrement,
        UnitBoostModifier,
        UnitBoostWorkingTime,

        OnceOnlyBoostCooldownTime,
        OnceOnlyBoostDetail,

        PressHoldPowerUpCooldownTime,
        PressHoldPowerUpDetailsCount,
        PressHoldPowerUpInterval,
        PressHoldPowerUpPressHoldTime,
        PressHoldPowerUpWorkingTime
    }
}
