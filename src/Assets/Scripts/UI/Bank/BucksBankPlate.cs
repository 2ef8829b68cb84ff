/*
 * Draws one bucks purchase plate in the bank from IapPlateData and starts its purchase. Init
 * stores the data and calls Draw, which looks up the IAP pack by id, switches between black and
 * gold styling, fills the bonus or value label, and sets the button price and the pack count.
 * BuyButtonListener subscribes to payment completion and then requests the purchase. The handler
 * unsubscribes itself and, on success, raises the bank's coin-bought event and sends an analytics
 * event. While a bank action is active, the button's timer is refreshed every frame.
 */
using System;
using Assets.Scripts.Ads;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Bank;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.IAP;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;



namespace Assets.Scripts.UI.Components.Bank
{
    public class BucksBankPlate : MonoBehaviour, IBankPlate
    {
        private const string BONUS_LOCALE = "BucksBankPlate_BonusCount";
        private const string SPECIAL_LOCALE = "BucksBankPlate_SpecialLabel";

        [SerializeField] private GameObject blackPlate;
        [SerializeField] private GameObject goldPlate;

        [SerializeField] private GameObject blackUnderIcon;
        [SerializeField] private GameObject goldUnderIcon;

        [SerializeField] private Image packIcon;

        [SerializeField] CountResizer countResizer;


        //Bonus right
        [SerializeField] private GameObject BlackBonusContainer;
        [SerializeField] private UILocale BlackBonusLabel;

        //Bonus left
        [SerializeField] private GameObject NewBlackBonusContainer;
        [SerializeField] private UILocale NewBlackBonusLabel;

        //value
        [SerializeField] private GameObject GoldValueLocale;
        [SerializeField] private CurrencySymbolVisualize BlackValue;
        [SerializeField] private UILocale BlackPercent;
        [SerializeField] private CurrencySymbolVisualize GoldValue;
        [SerializeField] private GameObject GoldBonusContainer;
        [SerializeField] private UILocale GoldBonusLabel;
        [SerializeField] private UILocale GoldPercent;

        [SerializeField] private BucksByButton bucksButton;
        [SerializeField] private UILocale countLabel;

        private IapPlateData data;
        private IAPConfigItem packItem;
        private PackContent content;

        /// <summary>
        /// Clears savedState on the stored data, so Init must have run first.
        /// </summary>
        public void Destroy()
        {
            data.savedState = null;
        }

        public void Init(PlateData data)
        {
            // The data must be IapPlateData; any other PlateData becomes null here.
            this.data = data as IapPlateData;
            Draw();
            // The scale is reset after drawing, so the plate always ends at unit scale.
            transform.GetComponent<RectTransform>().localScale = Vector3.one;
        }


        private void Draw()
        {
            packIcon.sprite = GameController.IconsManager.GetIcon(data.icon);
            packIcon.SetNativeSize();
            // packItem is set before SetInfoView reads it; BuyButtonListener and OnCompletePayment
            // also rely on it later.
            packItem = GameController.ConfigManager.IAPConfig.GetPackWithId(data.id);
            SetGoldView(data.isGold);
            SetInfoView(data.isGold, data.bonusType, data.discount);
            bucksButton.SetPrice(packItem.bundleId);
            // The count label shows only the count of the pack's first content entry.
            countLabel.SetParams(new object[]{packItem.content[0].count});
        }

        private void SetInfoView(bool isGold, BonusType bonusType, float discount)
        {
            // Every optional label is hidden first, so only the one chosen below ends up visible.
            NewBlackBonusContainer.SetActive(false);
            BlackValue.gameObject.SetActive(false);
            BlackPercent.gameObject.SetActive(false);
            GoldValueLocale.SetActive(false);
            GoldValue.gameObject.SetActive(false);
            GoldBonusContainer.SetActive(false);
            GoldPercent.gameObject.SetActive(false);
            switch (bonusType)

            {
                // Bonus and Percent render the same way. Gold plates show the special label. Black
                // plates show the bonus token with the discount scaled to a percent, for example
                // discount 0.25 is passed as 25.
                case BonusType.Bonus:
                    if (isGold)
                    {
                        NewBlackBonusContainer.SetActive(true);
                        NewBlackBonusLabel.SetNewToken(SPECIAL_LOCALE);
                    }
                    else
                    {
                        NewBlackBonusContainer.SetActive(true);
                        NewBlackBonusLabel.SetNewToken(BONUS_LOCALE);
                        NewBlackBonusLabel.SetParams(discount * 100);
                    }
                    break;
                case BonusType.Percent:
                    if (isGold)
                    {
                        NewBlackBonusContainer.SetActive(true);
                        NewBlackBonusLabel.SetNewToken(SPECIAL_LOCALE);
                    }
                    else
                    {
                        NewBlackBonusContainer.SetActive(true);
                        NewBlackBonusLabel.SetNewToken(BONUS_LOCALE);
                        NewBlackBonusLabel.SetParams(discount * 100);
                    }
                    break;
                case BonusType.Value:
                    // Maps the store's currency code to a symbol through the parallel CurrencyCode
                    // and CurrencySymbol lists, matched by index. An unlisted code is shown as is,
                    // and a null or empty result falls back to "$".
                    string currency = MonetizationManager.Instance.GetProductCurrency(packItem.bundleId);
                    int indexCodeList = GameController.ConfigManager.IAPConfig.CurrencyCode.IndexOf(currency);
                    if (indexCodeList != -1)
                    {
                        currency = GameController.ConfigManager.IAPConfig.CurrencySymbol[indexCodeList];
                    }
                    if (string.IsNullOrEmpty(currency))
                        currency = "$";
                    if (isGold)
                    {
                        GoldValueLocale.SetActive(true);
                        GoldValue.gameObject.SetActive(true);
                        GoldValue.SetPrice(currency, packItem.value);
                    }
                    else
                    {
                        BlackValue.gameObject.SetActive(true);
                        BlackValue.SetPrice(currency, packItem.value);
                    }
                    break;
            }
        }

        private void SetGoldView(bool gold)
        {
            // The button gets Enable(gold). A gold plate then gets Enable(false) when no bank
            // action is active, so Enable(true) stands only for gold plates during an action.
            bucksButton.Enable(gold);
            blackPlate.SetActive(!gold);
            goldPlate.SetActive(gold);
            blackUnderIcon.SetActive(!gold);
            goldUnderIcon.SetActive(gold);
            // Resize receives true for black plates and false for gold ones.
            countResizer.Resize(!gold);
            if (!GameController.BankController.ActionController.IsActiveAction() && gold)
            {
                bucksButton.Enable(false);
            }
        }

        public void BuyButtonListener()
        {
            SoundsController.instance.PlaySound(SoundEvent.buy);
            // The handler is subscribed before the purchase request so that completion is caught.
            // It removes itself on its first call, whatever the result.
            PaymentHelper.Instance.OnCompletePayment += OnCompletePayment;
            PaymentHelper.Instance.BuyPackage(packItem.id, new AdditionalPaymentInfo{isOffer = false, offerId = -1, type = ForcePointTriggerType.None});
        }

        void OnCompletePayment(bool result, string package)
        {
            PaymentHelper.Instance.OnCompletePayment -= OnCompletePayment;
            if (result)
            {
                // Raises the bank's coin-bought event only for a successful payment, then logs the
                // pack id as a design event.
                GameController.BankController.BuyCoinInBank.SafeInvoke();
                GAHelper.Instance.DesignEvent("BuyBankPosition", packItem.id);
            }
        }

        private void Update()
        {
            if (GameController.BankController.ActionController.IsActiveAction())
            {
                // Time left is the action's end time minus the current unix time. Example: end
                // 1000 and now 940 give 60. Once the end time has passed, t is negative and the
                // button timer is left as it was.
                int t = GameController.UserData.purchaseData.dropData.endActionTime - GameController.CurrentUnixTime;
                if (t >= 0)
                {
                    bucksButton.SetTime(t);
                }
            }
        }
    }
}
