/*
 * Sorts the player by purchase data against IAP config thresholds. IsActiveUser checks whether the
 * active count is over the configured count. IsPaymentUser checks whether the player has paid and
 * the last payment is recent enough.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserData;

namespace Assets.Scripts.Game.Logic.Bank
{
    public class ClassifierController
    {
        private PurchaseData purchaseData;

        private IAPConfig config;

        public ClassifierController()
        {
            this.purchaseData = GameController.UserData.purchaseData;
            this.config = GameController.ConfigManager.IAPConfig;
        }

        public bool IsActiveUser()
        {
            // Strictly greater, so a count equal to the config value does not count as active.
            return purchaseData.activeData.count > config.activeConfig.count;
        }

        /// <summary>
        /// No payments gives false. Payments with lastTime 0 always count. Otherwise the player
        /// counts until the interval ends: lastTime 1000 and interval 86400 stay true while the
        /// current time is below 87400.
        /// </summary>
        public bool IsPaymentUser()
        {
            if (purchaseData.paymentData.count == 0)
                return false;
            if (purchaseData.paymentData.lastTime == 0)
                return true;
            if (GameController.CurrentUnixTime < purchaseData.paymentData.lastTime + config.paymentUserInterval)
                return true;
            return false;
        }
    }
}
