/*
 * Identifies one customization element by its category and id.
 */
namespace Assets.Scripts.Game.CarCustomization
{
    public class CanCustomizeElement
    {
        public CustomizeType type;
        public int id;
    }
}
