/*
 * Two boost kinds with default numbering: speedUp = 0, revardX2 = 1.
 */
namespace Assets.Scripts.Game.Configs
{
    public enum BoostType
    {
        speedUp,
        revardX2
    }
}
