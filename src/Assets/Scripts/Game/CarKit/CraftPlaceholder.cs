/*
 * Indices of the body, engine and wheel variants that CarKit.Draw shows.
 */
namespace Assets.Scripts.Game.CarKit
{
    public class CraftPlaceholder
    {
        public int bodyId;
        public int engineId;
        public int wheelId;
    }
}
