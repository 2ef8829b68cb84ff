/*
 * Title with two localized labels: the middle label takes a current/max pair, and the bottom label
 * a single value.
 */
using Assets.Scripts.Game.Locale;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class WindowTitle : MonoBehaviour
    {
        [SerializeField] private UILocale midLabel;
        [SerializeField] private UILocale bottomLabel;

        public void SetMidParams(int current, int max)
        {
            midLabel.SetParams(current, max);
        }

        public void SetBottomParams(int value)
        {
            bottomLabel.SetParams(value);
        }
    }
}
