/*
 * Draws one stat row: a name, a value and a bar filled by the ratio of the current value to the
 * maximum. Each frame it resizes a dotted filler to whatever width the name and value text leave
 * free in the row.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Locale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Collection
{
    public class DetailTtxGridItem : MonoBehaviour
    {
        [SerializeField]
        private Image filledImage;

        [SerializeField]
        private UILocale nameLabel;

        [SerializeField]
        private UILocale valueLabel;

        [SerializeField]
        private RectTransform nameRect;

        [SerializeField]
        private RectTransform valueRect;

        [SerializeField]
        private LayoutElement dotLayout;

        [SerializeField]
        private RectTransform componentRect;



        /// <summary>
        /// The fill is current divided by max, so 30 of 120 fills a quarter of the bar. The value
        /// label gets the raw current number, not the ratio.
        /// </summary>
        public void Init(float current, float max, string nameToken)
        {
            nameLabel.SetNewToken(nameToken);
            filledImage.fillAmount = current / max;
            valueLabel.SetParams(current);
        }

        /// <summary>
        /// Runs every frame so the filler follows changes in the label widths. With a 400-wide row,
        /// a 120-wide name and a 60-wide value, the filler's preferred width is 220.
        /// </summary>
        private void Update()
        {
            float width = componentRect.rect.width;
            float width1 = nameRect.rect.width;
            float width2 = valueRect.rect.width;
            dotLayout.preferredWidth = width - width1 - width2;
        }
    }
}
