/*
 * Placement values for the tutorial head, with NONE first.
 */
namespace Assets.Scripts.Game.Tutorial
{
    public enum HeadPosition
    {
        NONE,
        TOP,
        MIDDLE,
        BOTTOM
    }
}
