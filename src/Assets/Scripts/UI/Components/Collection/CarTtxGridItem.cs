/*
 * One stat row of a car. Init sets the name token, fills the bar with current/max, prints the
 * value and resets the text colours to mainColor. SetHighlight switches those texts to selectColor
 * until the next Init. Each frame, Update sizes the dotted filler to the space left between the
 * name and value rects.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Collection
{
    public class CarTtxGridItem : MonoBehaviour
    {
        [SerializeField] private CarCraftTTXType type;
        [SerializeField] private Image filledImage;
        [SerializeField] private UILocale nameLabel;
        [SerializeField] private UILocale valueLabel;

        [SerializeField] private RectTransform nameRect;
        [SerializeField] private RectTransform valueRect;
        [SerializeField] private LayoutElement dotLayout;

        [SerializeField] private RectTransform componentRect;
        [SerializeField] private List<Text> text;
        [SerializeField] private Color mainColor;
        [SerializeField] private Color selectColor;
        
        public void Init(float current, float max, string nameToken)
        {
            nameLabel.SetNewToken(nameToken);
            // For example, current 30 and max 120 fill a quarter of the bar, 0.25.
            filledImage.fillAmount = current / max;
            valueLabel.SetParams(current);

            // A null text list skips the colour reset, but SetHighlight loops over it without this
            // check.
            if (text != null)
            {
                for (int i = 0; i < text.Count; i++)
                {
                    text[i].color = mainColor;
                }
            }
        }

        private void Update()
        {
            float fullwidth = componentRect.rect.width;

            float nameWidth  = nameRect.rect.width;
            float valueWidth = valueRect.rect.width;
            
            // The width is recomputed every frame so the filler follows label lengths. For
            // example, 300 − 120 − 60 gives 180.
            dotLayout.preferredWidth = fullwidth - nameWidth - valueWidth;
        }

        public CarCraftTTXType Type
        {
            get { return type; }
        }

        public void SetHighlight()
        {
            for (int i = 0; i < text.Count; i++)
            {
                text[i].color = selectColor;
            }
            
        }
    }
}
