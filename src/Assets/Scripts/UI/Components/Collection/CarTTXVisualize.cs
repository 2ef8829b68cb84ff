/*
 * Fills a bar and labels for one car stat, and exposes the stat type it was set up for.
 */
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Collection
{
    public class CarTTXVisualize : MonoBehaviour
    {
        [SerializeField] private CarCraftTTXType type;
        [SerializeField] private Image filledImage;
        [SerializeField] private UILocale nameLabel;
        [SerializeField] private UILocale valueLabel;

        public void Init(float current, float max, string nameToken)
        {
            nameLabel.SetNewToken(nameToken);
            // Fill is the stat's share of its maximum, so 30 of 120 gives 0.25.
            filledImage.fillAmount = current / max;
            valueLabel.SetParams(current);
        }

        public CarCraftTTXType Type
        {
            get { return type; }
        }
    }
}
