/*
 * Balloon whose Open takes only a token and a direction, passing null for the rest.
 */
namespace Assets.Scripts.UI.Components
{
    public class InfoBaloon : Balloon
    {
        public void Open(string token, BallonDirection direction)
        {
            Open(token, null, null, direction);
        }
    }
}
