/*
 * Draws a resource as an icon and a localized count. Both Draw overloads store the resource config
 * and the resource, then fill the icon and the label. The icon is looked up by resource type in
 * the config, and the label receives the count as its parameter.
 */
using Assets.Scripts.Game.Configs.Resource;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class ResourceDrawer : BaseResourceDrawer
    {
        [SerializeField] private Image icon;
        [SerializeField] private UILocale label;

        private UseResource _resource;
        private ResourcesConfig _config;

        /// <summary>
        /// Wraps the given type and count in a new UseResource before drawing.
        /// </summary>
        public override void Draw(TypeResources type, int count)
        {
            _config = GameController.ConfigManager.ResourceConfig;
            _resource = new UseResource()
            {
                type = type,
                count = count
            };

            FillIcon();
            FillLabel();
        }


        public override void Draw(UseResource resource)
        {
            _config = GameController.ConfigManager.ResourceConfig;
            _resource = resource;

            FillIcon();
            FillLabel();
        }

        /// <summary>
        /// The key is taken from the regular resource entry first and then from the time resource
        /// entry if one exists, so the time entry's icon is used when both are found.
        /// </summary>
        private void FillIcon()
        {
            string iconKey = string.Empty;
            Resource resource = _config.GetResource(_resource.type);
            if (resource != null)
                iconKey = resource.icon;
            Resource timeResource = _config.GetTimeResource(_resource.type);
            if (timeResource != null)
                iconKey = timeResource.icon;

            icon.sprite = GameController.IconsManager.GetIcon(iconKey);
        }

        private void FillLabel()
        {
            label.SetParams(new object[] {_resource.count});
        }
    }
}
