/*
 * A single member, DropPrices, which is also the default value zero.
 */
namespace Assets.Scripts.Game.Logic.Bank
{
    public enum ActionType
    {
        DropPrices
    }
}
