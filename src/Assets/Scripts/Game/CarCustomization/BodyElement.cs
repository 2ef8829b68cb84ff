/*
 * Describes a customizable body part. Its icon name is built from a JSON-settable format template
 * filled with the model name and the element type; the default "{0}" uses only the model name.
 */
namespace Assets.Scripts.Game.CarCustomization
{
    public class BodyElement : CustomizeElement
    {
        public string modelname;
        public BodyElementType elementType;

        [LitJson.JsonInclude]
        private string iconTemplate = "{0}";

        public string GetIcon()
        {
            return $"{string.Format(iconTemplate, modelname, elementType.ToString())}";
        }
    }
}
