/*
 * Customization element that names a unique texture; its icon is the JSON-settable template filled
 * with that name, for example "rust" gives "tex_rust".
 */
using LitJson;

namespace Assets.Scripts.Game.CarCustomization
{
    public class UniqueTexture : CustomizeElement
    {
        public string textureName;

        [JsonInclude]
        private string iconTemplate = "tex_{0}";

        public string GetIcon()
        {
            return $"{string.Format(iconTemplate, textureName)}";
        }
    }
}
