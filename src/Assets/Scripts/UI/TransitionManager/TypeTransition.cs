/*
 * Six transition kinds, from None to Block.
 */
namespace Assets.Scripts.UI.TransitionManager
{
    public enum TypeTransition
    {
        None,
        Fade,
        Move,
        Scale,
        MoveToPoint,
        Block
    }
}
