/*
 * Price-style modifier that names which CarCraftTTXType value it applies to.
 */
using Assets.Scripts.Game.Configs.Craft;

namespace Assets.Scripts.Game.CarCustomization
{
    public class TTXModifier : PriceModifyer
    {
        public CarCraftTTXType modifiedTTX;
    }
}
