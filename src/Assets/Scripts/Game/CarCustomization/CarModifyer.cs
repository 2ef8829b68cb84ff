namespace Assets.Scripts.Game.CarCustomization
{
    /// <summary>
    /// Bundles a price modifier with a TTXModifier for a customization element.
    /// </summary>
    public class CarModifyer
    {
        public PriceModifyer price;
        public TTXModifier ttx;
    }
}
