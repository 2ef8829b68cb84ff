/*
 * An enum named Comparer that declares no members.
 */
namespace Assets.Scripts.Game.Configs
{
    public enum Comparer
    {
    }
}
