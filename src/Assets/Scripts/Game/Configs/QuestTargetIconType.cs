/*
 * Seven icon kinds numbered in declaration order, ClickResource = 0 through CraftAnyCar = 6.
 */
namespace Assets.Scripts.Game.Configs
{
    public enum QuestTargetIconType
    {
        ClickResource,
        ClickResourceWithUnit,
        CraftBody,
        CraftChassis,
        CraftEngine,
        CraftCar,
        CraftAnyCar
    }
}
