/*
 * Lists player actions that can be named as the last one, with None as the first (zero) value.
 */
namespace Assets.Scripts.Game.PusnNotification
{
    public enum LastUserAction
    {
        None,
        UnitGrade,
        PlayerParamGrade,
        AcceptContract,
        ManagerGrade,
        InventoryParamGrade,
        DetailCraftParamGrade,
        CarCraftParamGrade,
        CarCraftButtonListener,
        BuyUnit
    }
}
