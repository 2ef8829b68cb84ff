/*
 * Runs the in-app purchase offers. Only one offer is active at a time, and progress is saved in
 * the player's OffersData. Each offer that is not a one-time offer is armed. An offer with no
 * initialize triggers is queued at once. Otherwise a TriggerController records each trigger type's
 * fires, and the offer is queued once every recorded trigger has fired at least once. The head of
 * the queue becomes the active offer and ends when its time runs out or it is bought. A cyclic
 * offer then resets its trigger counts and is armed again; any other offer is marked done and
 * never armed again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.IAP;

namespace Assets.Scripts.Ads
{
    public class OfferController
    {
        #region Events

        public event Action<OfferConfig, int> OnStartOffer;
        public event Action<int> OnOfferBuy;
        public event Action OfferFinish;

        #endregion

        #region Fields

        private readonly GameController game;
        private readonly IAPConfig config;
        private readonly OffersData data;
        private readonly Dictionary<int, TriggerController> initTriggers = new Dictionary<int, TriggerController>();
        private int buyingOfferId = -1;
        /// <summary>
        /// Arming waits for the first update rather than the constructor, and is done once.
        /// </summary>
        private bool offersArmed;

        #endregion

        #region Properties

        public OfferConfig CurrentOffer { get; private set; }
        public int EndTime { get; private set; }
        public bool OfferIsActive { get; private set; }
        public bool OneTimeOfferOpen { get; set; }

        /// <summary>
        /// Decrementing offers lose one package every decrement seconds since the start, never
        /// dropping below 1. For example, with packageFalseCount 10, decrement 60, lifetime 600 and
        /// EndTime 2000, the start is 1400; at time 1550, 150 / 60 = 2, so the count is 8.
        /// </summary>
        public int PackageCount
        {
            get
            {
                if (CurrentOffer == null)
                    return 0;
                if (CurrentOffer.byTime || CurrentOffer.decrement <= 0)
                    return CurrentOffer.packageFalseCount;
                int startTime = EndTime - CurrentOffer.offerLifeTime;
                int elapsed = Math.Max(0, GameController.CurrentUnixTime - startTime);
                return Math.Max(1, CurrentOffer.packageFalseCount - elapsed / CurrentOffer.decrement);
            }
        }

        #endregion

        public OfferController()
        {
            game = GameController.instance;
            config = GameController.ConfigManager.IAPConfig;
            data = GameController.UserData.offersData;

            RestoreCurrentOffer();
            TryStartNextOffer();

            GameController.instance.UpdateAction += OnUpdate;
        }

        #region Public

        public bool IsActiveOffer()
        {
            return OfferIsActive;
        }

        public int GetEndTimeOffer()
        {
            return EndTime;
        }

        public void EndOfferByTime()
        {
            // a controller of the last run (before GameController.RESTART) no longer answers
            if (!OfferIsActive || game != GameController.instance)
                return;
            // An offer survives until EndTime unless it decrements and is down to its last
            // package; in that case it ends early.
            if (GameController.CurrentUnixTime < EndTime && (CurrentOffer.byTime || PackageCount > 1))
                return;
            FinishCurrentOffer();
        }

        public OfferConfig GetOneTimeOffer(int id)
        {
            OfferConfig offer = GetOfferConfig(id);
            if (offer == null)
                return null;
            // Falls back to the offer itself when it names no one-time offer or that id is not in
            // the config.
            OfferConfig oneTime = offer.oneTimeOfferId >= 0 ? GetOfferConfig(offer.oneTimeOfferId) : null;
            return oneTime ?? offer;
        }

        public string GetOfferImage(int id)
        {
            OfferContentConfig content = GetOfferContent(id);
            return content != null ? content.image : null;
        }

        public IAPConfigItem GetPackage(int id)
        {
            OfferContentConfig content = GetOfferContent(id);
            return content != null ? config.GetPackWithId(content.iapId) : null;
        }

        public void TryBuyOffer(ForcePointTriggerType type)
        {
            if (OfferIsActive)
                Buy(CurrentOffer.Id, type);
        }

        public void TryBuyOneTimeOffer()
        {
            if (!OfferIsActive)
                return;
            OfferConfig oneTime = GetOneTimeOffer(CurrentOffer.Id);
            Buy(oneTime.Id, ForcePointTriggerType.OneTimeOfferBuy);
        }

        #endregion

        #region Offer life

        private void RestoreCurrentOffer()
        {
            // A negative id means no offer was running when the data was saved.
            if (data.CurrentOfferId < 0)
                return;

            OfferConfig offer = GetOfferConfig(data.CurrentOfferId);
            if (offer == null)
            {
                // A saved id that the config no longer contains is cleared, so it is not restored
                // again.
                data.CurrentOfferId = -1;
                data.Invalidate();
                return;
            }

            CurrentOffer = offer;
            EndTime = data.CurrentOfferEndTime;
            OfferIsActive = true;
            // An offer that expired while the game was closed is finished right away, which also
            // starts the next queued offer.
            EndOfferByTime();
        }

        private void ArmOffer(OfferConfig offer)
        {
            // Skips one-time offers, offers already armed or queued, and the offer that is running
            // now, so an offer is never counted twice.
            if (offer.IsOneTimeOffer || initTriggers.ContainsKey(offer.Id) || data.IsOfferInQueue(offer.Id))
                return;
            if (OfferIsActive && CurrentOffer.Id == offer.Id)
                return;

            if (offer.initializeTriggers == null)
                offer.initializeTriggers = new List<ForcePointTriggerConfig>();
            // The per-offer record is created on first use; offers marked done are never armed
            // again.
            OneOfferData offerData = data.GetOffer(offer.Id) ?? data.AddNewOffersData(offer);
            if (offerData.done)
                return;

            if (offer.initializeTriggers == null || offer.initializeTriggers.Count == 0)
            {
                QueueOffer(offer);
                return;
            }

            // The id is copied to a local so the callback closes over this offer's id and not over
            // a changing variable.
            int offerId = offer.Id;
            initTriggers[offerId] = new TriggerController(offer.initializeTriggers,
                (index, type) => OnInitializeTrigger(offerId, type));
        }

        private void OnInitializeTrigger(int offerId, ForcePointTriggerType type)
        {
            OfferConfig offer = GetOfferConfig(offerId);
            OneOfferData offerData = data.GetOffer(offerId);
            if (offer == null || offerData == null)
                return;

            OneTriggerData trigger = offerData.GetTriggerByType(type);
            if (trigger != null)
            {
                // The first fire of a trigger type stamps its first time; every fire bumps the
                // count and stamps the last time.
                if (trigger.triggerCount == 0)
                    trigger.firstTriggerTime = GameController.CurrentUnixTime;
                trigger.triggerCount++;
                trigger.lastTriggerTime = GameController.CurrentUnixTime;
                trigger.Invalidate();
            }

            // Counts are kept per trigger type in the saved data, so fires from earlier sessions
            // still count toward the all-fired test.
            bool allFired = offerData.triggersDatas == null || offerData.triggersDatas.All(t => t.triggerCount > 0);
            if (!allFired)
                return;

            TriggerController controller;
            // The trigger controller is cleared and removed, so later fires cannot queue the offer
            // a second time.
            if (initTriggers.TryGetValue(offerId, out controller))
            {
                controller.Clear();
                initTriggers.Remove(offerId);
            }
            QueueOffer(offer);
            TryStartNextOffer();
        }

        private void QueueOffer(OfferConfig offer)
        {
            if (!data.IsOfferInQueue(offer.Id))
                data.AddOffersToQueue(offer.Id);
        }

        private void TryStartNextOffer()
        {
            // Ids that are missing from the config are dropped from the queue head. StartOffer
            // sets OfferIsActive, so the loop starts at most one offer.
            while (!OfferIsActive && data.triggeredOfferQueue != null && data.triggeredOfferQueue.Count > 0)
            {
                OfferConfig offer = GetOfferConfig(data.GetCurrentOffer());
                if (offer == null)
                {
                    data.triggeredOfferQueue.Dequeue();
                    data.Invalidate();
                    continue;
                }
                StartOffer(offer);
            }
        }

        private void StartOffer(OfferConfig offer)
        {
            CurrentOffer = offer;
            // End time and id are saved, so RestoreCurrentOffer can resume this offer after a
            // restart.
            EndTime = GameController.CurrentUnixTime + offer.offerLifeTime;
            OfferIsActive = true;
            OneTimeOfferOpen = false;

            data.CurrentOfferId = offer.Id;
            data.CurrentOfferEndTime = EndTime;
            data.oneTimeOfferTriggered = false;
            data.Invalidate();

            OnStartOffer.SafeInvoke(offer, EndTime);
        }

        private void FinishCurrentOffer()
        {
            OfferConfig offer = CurrentOffer;
            OfferIsActive = false;
            OneTimeOfferOpen = false;

            // The finished offer leaves the queue only if it is at the head, which is where
            // TryStartNextOffer took it from.
            if (data.triggeredOfferQueue != null && data.triggeredOfferQueue.Count > 0 && data.triggeredOfferQueue.Peek() == offer.Id)
                data.triggeredOfferQueue.Dequeue();

            if (offer.initializeTriggers == null)
                offer.initializeTriggers = new List<ForcePointTriggerConfig>();
            OneOfferData offerData = data.GetOffer(offer.Id) ?? data.AddNewOffersData(offer);
            if (offer.IsCyclic)
            {
                offerData.done = false;
                if (offerData.triggersDatas != null)
                {
                    foreach (OneTriggerData trigger in offerData.triggersDatas)
                    {
                        trigger.triggerCount = 0;
                        trigger.Invalidate();
                    }
                }
            }
            else
            {
                offerData.done = true;
            }

            // The saved current id is cleared before the events and re-arming run, so a re-armed
            // cyclic offer is not blocked as the running one.
            data.CurrentOfferId = -1;
            data.Invalidate();

            OfferFinish.SafeInvoke();

            // A cyclic offer with no initialize triggers goes straight back to the queue and may
            // start again in the next call.
            if (offer.IsCyclic)
                ArmOffer(offer);
            TryStartNextOffer();
        }

        private void OnUpdate()
        {
            if (!offersArmed && game == GameController.instance)
            {
                offersArmed = true;
                if (config.offers != null)
                {
                    foreach (OfferConfig offer in config.offers)
                        ArmOffer(offer);
                }
                TryStartNextOffer();
            }
            if (OfferIsActive && GameController.CurrentUnixTime >= EndTime)
                EndOfferByTime();
        }

        #endregion

        #region Buying

        private void Buy(int offerId, ForcePointTriggerType type)
        {
            // Only one store purchase runs at a time; further buy calls are ignored until the
            // payment callback clears this.
            if (buyingOfferId >= 0)
                return;

            IAPConfigItem package = GetPackage(offerId);
            if (package == null)
            {
                UnityEngine.Debug.LogErrorFormat("Offer {0} has no package for this player", offerId);
                return;
            }

            // The zero offer is applied directly, without a store payment.
            if (CurrentOffer.Id == config.IdOfZeroOffer)
            {
                PaymentHelper.Instance.ApplyPack(package.content);
                CompleteBuy(offerId);
                return;
            }

            buyingOfferId = offerId;
            PaymentHelper.Instance.OnCompletePayment += OnCompletePayment;
            PaymentHelper.Instance.BuyPackage(package.id, new AdditionalPaymentInfo
            {
                isOffer = true,
                offerId = offerId,
                type = type
            });
        }

        private void OnCompletePayment(bool result, string bundle)
        {
            // The handler unsubscribes on every outcome. A failed payment only frees the buying
            // slot and leaves the offer running.
            PaymentHelper.Instance.OnCompletePayment -= OnCompletePayment;
            int offerId = buyingOfferId;
            buyingOfferId = -1;
            if (result)
                CompleteBuy(offerId);
        }

        private void CompleteBuy(int offerId)
        {
            OnOfferBuy.SafeInvoke(offerId);
            if (OfferIsActive)
                FinishCurrentOffer();
        }

        #endregion

        #region Config

        private OfferConfig GetOfferConfig(int id)
        {
            return config.offers == null ? null : config.offers.FirstOrDefault(o => o.Id == id);
        }

        private OfferContentConfig GetOfferContent(int id)
        {
            OfferConfig offer = GetOfferConfig(id);
            if (offer == null || offer.offersContent == null)
                return null;
            // Content is chosen from the offer's content list using the player's purchase data, so
            // two players can see different packages for the same offer.
            return config.GetOffersContentByCheck(GameController.UserData.purchaseData.GetMidCheck(), offer);
        }

        #endregion
    }
}
