/*
 * Holds inspector-assigned UILocale labels for an offer button's package count, timer and red
 * timer.
 */
using Assets.Scripts.Game.Locale;
using UnityEngine;


namespace Assets.Scripts.UI.Components.LeftButtons
{
    public class OfferLeftButton : MonoBehaviour
    {
        [SerializeField]
        public UILocale packageCount;
        [SerializeField]
        public UILocale timer;
        [SerializeField]
        public UILocale redTimer;
    }
}
