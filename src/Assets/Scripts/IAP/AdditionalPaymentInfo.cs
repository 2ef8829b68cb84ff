/*
 * Extra purchase context: offer flag, trigger type and offer id, defaulting to none.
 */
namespace Assets.Scripts.IAP {
    using Ads;

    public class AdditionalPaymentInfo {
        public bool        isOffer = false;
        public ForcePointTriggerType type = ForcePointTriggerType.None;
        public int         offerId = -1;
    }
}
