/*
 * Tracks one purchase awaiting validation: the product, the response, a key and extra details,
 * whether it is verified, and when it was created and when it expires. SetExpired sets the
 * deadline to the current time plus the configured expiredTime. CanValidate is true only before
 * that deadline and while the purchase is unverified, so an expiry left at 0 never validates.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.UserData.Payment
{
    public class PaymentInfo
    {
        public int expired;
        public string message;
        public bool verified;
        public int createTime;
        public string keyForValidate;
        public string responseJson;
        public string productId;
        public bool isFirstValidate;
        public Assets.Scripts.IAP.AdditionalPaymentInfo additionalInfo;

        public void SetExpired()
        {
            expired = GameController.CurrentUnixTime + GameController.ConfigManager.GeneralSettings.expiredTime;
        }

        public bool CanValidate()
        {
            return expired > GameController.CurrentUnixTime && !verified;
        }

        public void SetCreateTime()
        {
            createTime = GameController.CurrentUnixTime;
        }
    }

}
