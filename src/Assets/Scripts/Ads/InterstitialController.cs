/*
 * Shows an interstitial ad when a time-based trigger fires. The constructor subscribes to the
 * game's update only when an interstitial config exists. OnUpdate waits startCooldown seconds
 * after construction, then picks the config's interval for the player's total seconds in game.
 * When that interval changes, it replaces the TriggerController with one built from that
 * interval's triggers. Each fire goes through CanShow before the ad is requested.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using UnityEngine;

namespace Assets.Scripts.Ads
{
    public class InterstitialController
    {
        private const string PLACEMENT = "video";

        #region Fields

        private readonly InterstitialConfig config;
        /// <summary>
        /// Construction time, the reference point for startCooldown.
        /// </summary>
        private readonly int startTime;
        private InterstitialTimeInterval currentTimer;
        private TriggerController trigger;
        /// <summary>
        /// -1 means no ad has been shown yet, so the spacing check in CanShow is skipped.
        /// </summary>
        private int lastShowTime = -1;

        #endregion

        public InterstitialController()
        {
            config = GameController.ConfigManager.InterstitialConfig;
            startTime = GameController.CurrentUnixTime;
            if (config != null)
                GameController.instance.UpdateAction += OnUpdate;
        }

        #region Private

        private void OnUpdate()
        {
            if (GameController.CurrentUnixTime - startTime < config.startCooldown)
                return;

            InterstitialTimeInterval timer = config.GetInterstitialTimer(GameController.UserData.generalData.SecondsInGame);
            // The same interval as the last frame keeps its running TriggerController; rebuilding
            // it every frame would restart its counting.
            if (timer == currentTimer)
                return;

            currentTimer = timer;
            if (trigger != null)
            {
                trigger.Clear();
                trigger = null;
            }
            if (currentTimer != null && currentTimer.interstitialTriggers != null)
                trigger = new TriggerController(currentTimer.interstitialTriggers, OnTrigger, config.globalTimeInterval);
        }

        private void OnTrigger(int index, ForcePointTriggerType type)
        {
            if (!CanShow())
                return;

            lastShowTime = GameController.CurrentUnixTime;
            Debug.Log("Show interstitial on " + type);
            GameController.AdvertisementController.UnityAdsShowAd(PLACEMENT);
        }

        private bool CanShow()
        {
            if (GameController.TutorialController != null && GameController.TutorialController.isTutorStarted)
                return false;

            PurchaseData purchaseData = GameController.UserData.purchaseData;
            if (purchaseData.IsFullNoAdsActive() || purchaseData.IsTimeNoAdsActive())
                return false;

            // For example, with globalTimeInterval 60, a last show at 1000 and a current time of
            // 1030, 30 < 60 blocks the ad.
            if (lastShowTime >= 0 && GameController.CurrentUnixTime - lastShowTime < config.globalTimeInterval)
                return false;

            return GameController.AdvertisementController != null && GameController.AdvertisementController.IsUnityAdsReady(PLACEMENT);
        }

        #endregion
    }
}
