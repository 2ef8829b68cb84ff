/*
 * Shows a price on a button and forwards clicks from a PointerClickListener as OnClick. FillButton
 * stores the price and draws it. The button also listens to ResourceController.OnResourceChanged
 * and redraws only when the changed resource type matches the stored price. Both subscriptions are
 * made in Awake and removed in OnDestroy.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.UserResources;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.UI.Components
{
    public class MoneyButton : MonoBehaviour
    {
        [SerializeField]
        private Color normalTextColor;

        [SerializeField]
        private Color noMoneyTextColor;

        [SerializeField]
        private UILocale buttonLabel;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private PointerClickListener clickListener;

        [SerializeField]
        private UniversalResourceDrawer priceContainer;

        public event System.Action OnClick;

        private UseResource currentPrice;

        private void Awake()
        {
            clickListener.onClick += OnClickListener;

            GameController.ResourceController.OnResourceChanged += UpdateState;
        }

        private void OnDestroy()
        {
            clickListener.onClick -= OnClickListener;
            GameController.ResourceController.OnResourceChanged -= UpdateState;
        }

        private void OnClickListener()
        {
            OnClick.SafeInvoke();
        }

        public void FillButton(UseResource resource)
        {
            currentPrice = resource;
            UpdateState(currentPrice.type);
        }

        /// <summary>
        /// Returns early until FillButton has run, and for changes to other resource types. A
        /// matching change re-inits the price drawer and sets the label to normalTextColor.
        /// </summary>
        private void UpdateState(TypeResources resource)
        {
            if (currentPrice == null)
                return;

            if (resource != currentPrice.type)
                return;

            priceContainer.Init(currentPrice);

            buttonLabel.CachedText.color = normalTextColor;
        }

        /// <summary>
        /// Toggles whether the underlying Unity Button accepts input.
        /// </summary>
        public void Interectqable(bool interectable)
        {
            _button.interactable = interectable;
        }
    }
}
