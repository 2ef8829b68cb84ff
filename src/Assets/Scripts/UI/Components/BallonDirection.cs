/*
 * Two placement values, Middle and Right, taken by InfoBaloon.Open.
 */
namespace Assets.Scripts.UI.Components
{
    public enum BallonDirection
    {
        Middle,
        Right
    }
}
