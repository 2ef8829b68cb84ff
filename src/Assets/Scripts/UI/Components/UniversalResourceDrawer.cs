/*
 * Draws a resource as an icon and a count label, colored by state. Each Draw clears grayscale. The
 * Force methods then switch grayscale or the affordability check and recolor at once. Gray takes
 * precedence over red, and the label turns red only when the check is on and the resource can't be
 * used.
 */
using Assets.Scripts.Game.Configs.Resource;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class UniversalResourceDrawer : BaseResourceDrawer
    {
        #region Fields

        [SerializeField] private Image icon;
        [SerializeField] private UILocale label;
        [SerializeField] private Color normalColor = new Color(1f, 1f, 1f);
        [SerializeField] private Color notEnoughColor = new Color(1f, 0.2f, 0.2f);
        [SerializeField] private Color grayscaleColor = new Color(0.5f, 0.5f, 0.5f);

        private UseResource resource;
        /// <summary>
        /// The affordability check is on by default.
        /// </summary>
        private bool redCheck = true;
        private bool grayscale;

        #endregion

        #region Public methods

        public void Init(UseResource resource)
        {
            Draw(resource);
        }

        public override void Draw(TypeResources type, int count)
        {
            // Wraps type and count into a UseResource so both overloads share one path.
            Draw(new UseResource {type = type, count = count});
        }

        public override void Draw(UseResource resource)
        {
            this.resource = resource;
            // A new draw drops any earlier ForceGrayscale, so ForceGrayscale must follow Draw.
            grayscale = false;

            string iconKey = string.Empty;
            ResourcesConfig config = GameController.ConfigManager.ResourceConfig;
            Resource description = config.GetResource(resource.type);
            if (description != null)
            {
                iconKey = description.icon;
            }
            // A time-resource entry, when present, overrides the normal icon. With neither entry,
            // the icon key stays empty.
            Resource timeDescription = config.GetTimeResource(resource.type);
            if (timeDescription != null)
            {
                iconKey = timeDescription.icon;
            }

            icon.sprite = GameController.IconsManager.GetIcon(iconKey);
            label.SetParams(resource.count);
            UpdateColor();
        }

        public void ForceGrayscale()
        {
            grayscale = true;
            UpdateColor();
        }

        public void ForceRedCheck()
        {
            redCheck = true;
            UpdateColor();
        }

        public void ForceDisableRedCheck()
        {
            redCheck = false;
            UpdateColor();
        }

        #endregion

        #region Private methods

        private void UpdateColor()
        {
            Color color = normalColor;
            if (grayscale)
            {
                color = grayscaleColor;
            }
            else if (redCheck && resource != null && !GameController.ResourceController.CanUseResource(resource))
            {
                color = notEnoughColor;
            }

            // The icon is only gray or normal; the red color applies to the label alone.
            icon.color = grayscale ? grayscaleColor : normalColor;
            label.CachedText.color = color;
        }

        #endregion
    }
}
