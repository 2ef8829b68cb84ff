/*
 * Price adjustment made of a multiplier, default 1, and an integer increment, default 0.
 */
namespace Assets.Scripts.Game.CarCustomization
{
    public class PriceModifyer
    {
        public float multiplier = 1f;
        public int incrementer = 0;
    }
}
