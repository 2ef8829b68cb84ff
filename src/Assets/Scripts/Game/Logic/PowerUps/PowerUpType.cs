/*
 * Five power-up kinds with default numbering, AutoProduce = 0 through OnceOnlyBoost = 4.
 */
namespace Assets.Scripts.Game.Logic.PowerUps
{
    public enum PowerUpType
    {
        AutoProduce,
        TapBoost,
        UnitBoost,
        PressHold,
        OnceOnlyBoost
    }
}
