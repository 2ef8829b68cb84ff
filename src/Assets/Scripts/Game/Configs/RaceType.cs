/*
 * Two race kinds: Sprint = 0, which is the default, and Drag = 1.
 */
namespace Assets.Scripts.Game.Configs
{
    public enum RaceType
    {
        Sprint,
        Drag
    }
}
