/*
 * Enumerates five activity kinds, from player grade to skipping a craft timer.
 */
namespace Assets.Scripts.Game.Logic
{
    public enum FreeActivityType
    {
        PlayerGrade,
        UnitHire,
        ManagerHire,
        ManagerGrade,
        SkipCraftTimer
    }
}
