/*
 * Loads the store products listed in the IAP config, publishes their prices to PaymentHelper, and
 * drives server validation of purchases. The constructor wires everything in order: it tracks
 * user-data reloads, takes the purchase record and config, builds a validator whose success and
 * failure events feed back here, then requests product data. Each purchase is stored as not
 * validated before it is sent. ValidateOtherPurchases can resend the stored ones, but only after
 * product data has arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserData.Payment;
using Assets.Scripts.IAP;

namespace Game.Logic.Iaps
{
    /// <summary>
    /// Класс отвечает за логику инапов :)
    /// </summary>
    public class IapManager
    {
        public event Action OnLoadedIaps;

        private PurchaseData _data;
        private List<string> iapsList;
        private IAPConfig _config;
        private BaseValidator _Validator;
        private bool _isLoaded;

        public IapManager()
        {
            _isLoaded = false;
            GameController.UserData.OnReloadUserData += UserDataOnOnReloadUserData;
            _data = GameController.UserData.purchaseData;
            _config = GameController.ConfigManager.IAPConfig;
            CreateValidator();
            LoadIaps();
        }

        private void UserDataOnOnReloadUserData()
        {
            // Takes the purchase record again after a user-data reload, so later marks and errors
            // go to the current object.
            _data = GameController.UserData.purchaseData;
        }

        private void CreateValidator()
        {
            _Validator = FactoryValidator.CreateValidator();
            _Validator.FailsValidate += FailValidation;
            _Validator.SuccessValidate += SuccessValidate;
        }

        private void SuccessValidate(ValidateItem item)
        {
            // On success the purchase is marked verified before the product is consumed in the
            // store and MonetizationHelper is told.
            _data.MarkAsVerified(item.ProductId,item.KeyFromValidate, item.ResponseJson);
            IABManager.Instance.ConsumeProduct(item.ProductId);
            MonetizationHelper.OnSuccessValidation(item.ProductId, item.KeyFromValidate, item.ResponseJson, item.Info);
        }

        private void FailValidation(ValidateItem item, ErrorType error, string message)
        {
            // A failure without an item is ignored. Otherwise the message is saved, and an
            // analytics event separates server validation errors from all other error types.
            if (item != null)
            {
                _data.AddErrorMessage(item.ProductId, item.KeyFromValidate, item.ResponseJson, message);
                MonetizationHelper.OnFailValidation(item.ProductId, item.KeyFromValidate, item.ResponseJson, item.Info);
                if (error == ErrorType.ValidationError)
                {
                    Assets.Scripts.GameAnalytics.GAHelper.Instance.DesignEvent(new string[] { "ValidateServerError", item.ProductId });
                }
                else
                {
                    Assets.Scripts.GameAnalytics.GAHelper.Instance.DesignEvent(new string[] { "ValidateNetworkError",
                    item.ProductId });
                }

            }
        }

        private void LoadIaps()
        {
            iapsList = _config.GetProducts();
            MonetizationManager.Instance.GetProductData(iapsList, OnCompleteGetPrices);
        }

        private void OnCompleteGetPrices()
        {
            foreach (var product in iapsList)
            {
                if (MonetizationManager.Instance.ProductIsExists(product))
                {
                    // Only products the store returned get a LoadedIap entry; the rest are logged
                    // and skipped.
                    string price = MonetizationManager.Instance.GetProductFormattedPrice(product);
                    PaymentHelper.Instance.AddLoadedInap(new LoadedIap(product, _config.GetPackWithBundle(product).id,
                        price, MonetizationManager.Instance.GetProductCurrency(product), MonetizationManager.Instance.GetNewProductPrice(product)));
                }
                else
                {
                    UnityEngine.Debug.LogWarning("Product with id " + product + " not loaded from store!");
                }

            }
            // Set after every product is handled. ValidateOtherPurchases returns early until then,
            // and OnLoadedIaps listeners see the full price list.
            _isLoaded = true;
            OnLoadedIaps.SafeInvoke();
        }

        public void ValidatePurchase(string productId, string keyForValidate, string responseJson,AdditionalPaymentInfo info)
        {
            // Recorded before validation starts, ahead of either validator callback.
            _data.AddNotValidateInap(productId, keyForValidate, responseJson,info);
            UnityEngine.Debug.Log(string.Format("start validation product: {0}", productId));
            _Validator.Validate(productId, keyForValidate, responseJson,info);
        }

        public void ValidateOtherPurchases()
        {
            if (!_isLoaded) return;
            List<PaymentInfo> notValidatedProducts = _data.GetNotValidateProducts();
            if(notValidatedProducts == null) return;
            // The count is read once, so the loop runs exactly as many times as there were pending
            // entries when it began.
            var productsCount = notValidatedProducts.Count;
            for (int i = 0; i < productsCount; i++)
            {
                ValidatePurchase(notValidatedProducts[i].productId, notValidatedProducts[i].keyForValidate,
                    notValidatedProducts[i].responseJson,notValidatedProducts[i].additionalInfo);
            }
        }
    }
}
