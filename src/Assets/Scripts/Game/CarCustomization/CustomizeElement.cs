/*
 * Holds the base data of a customization element: id, modifiers, price, lock, optional reflection
 * settings and resource price. The type is excluded from JSON. CustomizeCombo groups elements
 * under one price modifier.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.CarCustomization
{
    public class CustomizeElement
    {
        [UniqueField] public int id;
        public CarModifyer modifyer;
        public int price;
        public OneGradeLock oneLock;

        [LitJson.JsonIgnore] public CustomizeType type;

        public bool useReflection = false;
        public ReflectionSettings reflection = null;
        public UseResource resPrice;
    }

    public class CustomizeCombo
    {
        public PriceModifyer modifyer;
        public System.Collections.Generic.List<CanCustomizeElement> customizeElements;
    }
}
