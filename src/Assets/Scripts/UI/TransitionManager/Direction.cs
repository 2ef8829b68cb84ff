/*
 * Five directions: Center plus the four sides.
 */
namespace Assets.Scripts.UI.TransitionManager
{
    public enum Direction
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}
