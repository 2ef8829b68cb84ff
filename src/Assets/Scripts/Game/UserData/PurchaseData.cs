/*
 * Keeps purchase and no-ads state: payment totals, resource payment totals, and a list of in-app
 * purchases awaiting validation. The constructor leaves the nested data objects null, so FromJson
 * must run before the payment, drop or active-data methods; FromJson creates any object the JSON
 * lacks. Every mutator calls Invalidate, and NeedSave reports the change until MarkAsSaved. A
 * purchase record passes from AddNotValidateInap to MarkAsVerified or AddErrorMessage, and each
 * step matches the record by product id, validation key and response JSON together.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Logic;
using LitJson;
using Assets.Scripts.IAP;
using Assets.Scripts.Game.UserData.Payment;
using Assets.Scripts.Game.Logic.Bank;
using UnityEngine;

namespace Assets.Scripts.Game.UserData
{
    public class PurchaseData : IUserData
    {
        private bool needSave = false;

        public List<PaymentInfo> PaymentInfos = new List<PaymentInfo>();

        public PaymentData paymentData;
        public ResourcePaymentData resourcePaymentData;
        public DropCollectionData dropData;

        public ActiveData activeData;

        /// <summary>
        /// End time for timed no-ads; IsTimeNoAdsActive compares it with the current unix time.
        /// </summary>
        public int timeNoAds;
        public string noAdsBundle;
        public string isRetryNoAds;

        public int startBundleTimer;

        public PurchaseData()
        {
            
        }

        public void ResetActiveData()
        {
            activeData.Reset();
        }

        public float GetResourceMidCheck()
        {
            // Average resource payment: a sum of 250 over a count of 4 gives 62.5, and zero
            // payments give 0 rather than a division by zero.
            return (resourcePaymentData.count == 0) ? 0 : (float)resourcePaymentData.sum / resourcePaymentData.count;
        }

        public void UpdateResourcePaymentData(int sum)
        {
            resourcePaymentData.count++;
            resourcePaymentData.sum += sum;
            Invalidate();
        }

        /// <summary>
        /// Counts one payment, adds its amount and stamps the time of the latest payment.
        /// </summary>
        public void UpdatePaymentData(float sum)
        {
            paymentData.count++;
            paymentData.sum += sum;
            paymentData.lastTime = GameController.CurrentUnixTime;
            Invalidate();
        }

        public float GetMidCheck()
        {
            if (paymentData.count == 0)
                return 0;

            return paymentData.sum / paymentData.count;
        }


       public bool IsRetryNoAds()
        {
            return isRetryNoAds != string.Empty;
        }

        public bool IsTimeNoAdsActive()
        {
            // Active only while the current time is still before timeNoAds: with timeNoAds 1000
            // and now 900, dt is -100 and the result is true; at 1000 or later it is false.
            int dt = GameController.CurrentUnixTime - timeNoAds;

            if (dt >= 0)
                return false;

            return true;
        }

        public bool IsFullNoAdsActive()
        {
            // Any non-empty bundle id counts as permanent no-ads.
            return !string.IsNullOrEmpty(noAdsBundle);
        }

        #region IUserData

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject<PurchaseData>(data, this);
            
            // Objects missing from partial JSON are created here so later methods can dereference
            // them; a newly created activeData is also Reset.
            if(paymentData == null)
                paymentData = new PaymentData();

            if (resourcePaymentData == null)
                resourcePaymentData = new ResourcePaymentData();

            if (dropData == null)
                dropData = new DropCollectionData();

            if (activeData == null)
            {
                activeData = new ActiveData();
                activeData.Reset();
            }
        }

        public bool NeedSave()
        {
            return needSave;
        }

        public void MarkAsSaved()
        {
            needSave = false;
        }

        public void Invalidate()
        {
            needSave = true;
        }

        #endregion

        public void CheckActiveData()
        {
            if(!activeData.CheckInterval())
                activeData.Reset();
        }

        public void AddNotValidateInap(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info)
        {
            var element =
                PaymentInfos.FirstOrDefault(
                    item =>
                        item.productId == productId && item.keyForValidate == keyForValidate &&
                        item.responseJson == responseJson);

            // A repeat report of the same purchase only clears isFirstValidate, which makes the
            // purchase eligible for GetNotValidateProducts; no duplicate entry is added.
            if (element != null)
            { 
                element.isFirstValidate = false;

                Invalidate();
                return;
            }

            // A new entry starts unverified, stamped with the current time and marked as a first
            // validation, so the retry list skips it until a later call clears that mark.
            var addedElement = new PaymentInfo()
            {
                productId = productId,
                keyForValidate = keyForValidate,
                responseJson = responseJson,
                createTime = GameController.CurrentUnixTime,
                verified = false
            };

            addedElement.SetExpired();

            addedElement.isFirstValidate = true;
            addedElement.additionalInfo = info;

            PaymentInfos.Add(addedElement);
            Invalidate();
        }

        public void MarkAsVerified(string productId, string keyForValidate, string responseJson)
        {
            var element =
                PaymentInfos.FirstOrDefault(
                    item =>
                        item.productId == productId && item.keyForValidate == keyForValidate &&
                        item.responseJson == responseJson);

            // An unknown purchase is logged and ignored, and the data is not marked dirty.
            if (element == null)
            {
                Debug.LogErrorFormat("element {0} from validation not found", productId);
                return;
            }

            element.verified = true;
            Invalidate();
        }

        public void AddErrorMessage(string productId, string keyForValidate, string responseJson, string message)
        {
            var element =
                PaymentInfos.FirstOrDefault(
                    item =>
                        item.productId == productId && item.keyForValidate == keyForValidate &&
                        item.responseJson == responseJson);

            if (element == null)
            {
                Debug.LogErrorFormat("element {0} from added message not found", productId);
                return;
            }

            // Clearing isFirstValidate here puts the failed purchase into the retry list, provided
            // CanValidate allows it.
            element.isFirstValidate = false;
            element.message = message;
            Invalidate();
        }

        public List<PaymentInfo> GetNotValidateProducts()
        {
            // Returns a new list of the entries that CanValidate accepts and that are past their
            // first validation attempt.
            return PaymentInfos.Where(info => info.CanValidate() && !info.isFirstValidate).ToList();
        }

    }
}
