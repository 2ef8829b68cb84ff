/*
 * Action kinds for scripted test steps. Clicking, screenshots, resource setup, checks and craft,
 * hire and sell steps are covered. Values are implicit from 0 in declaration order, so inserting a
 * member renumbers every member after it.
 */
namespace Assets.Scripts.Game.AutotestTEST {
    enum AutoTestActionType {
        CLICK_BY_NAME,
        SCREENSHOT,

        AddResources,
        CheckCoinsCoint,
        CheckDetailsCoint,
        ClickOnMainButton,
        HireUnit,
        FireUnit,
        CheckIfUnitHired,
        CheckDetailInCrafting,
        CheckDetailInInventory,
        StartCraftDetail,
        SkipCraftDetail,
        MoveDetailToStorage,
        StartCraftCar,
        SkipCraftCar,
        MoveCarToGarage,
        SellCar,
        CheckIfCarInCrafting,
        CheckIfCarInGarage,
    }
}
