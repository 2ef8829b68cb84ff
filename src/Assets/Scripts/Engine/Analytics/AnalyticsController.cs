/*
 * Sends design, purchase and progression events to the analytics networks that the analytics
 * config assigns to each event. Every send method first checks the disposed flag and then asks
 * GetNetworks for network names. For each name it calls the GameAnalytics SDK or writes a debug
 * log line, and any other name is skipped. GetNetworks looks up the event by its first parameter
 * or a fixed category. It then falls back to the event's group networks, and finally to the full
 * network list read once at construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Game.Configs.Analytics;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.IAP;
using GameAnalyticsSDK;
using UnityEngine;

namespace Assets.Scripts.Engine.Analytics
{
    public class AnalyticsController : IAnalytics
    {
        #region Constants

        private const string GameAnalyticsNetwork = "GameAnalytics";
        private const string DumpNetwork = "DumpAdapter";
        /// <summary>
        /// Joins event parameters into one name, so {"Shop","Open"} is sent as "Shop:Open".
        /// </summary>
        private const string EventSeparator = ":";

        #endregion

        #region Fields

        private readonly AnalyticsConfig config;
        /// <summary>
        /// The networks used when an event has no links of its own; it is empty when the config or
        /// its network list is missing, so unlinked events then go nowhere.
        /// </summary>
        private readonly List<string> defaultNetworks;
        private bool isDisposed;

        #endregion

        public AnalyticsController()
        {
            // The config is read once here, so a ConfigManager created or changed later is not
            // seen.
            config = GameController.ConfigManager != null ? GameController.ConfigManager.AnalyticsConfig : null;
            defaultNetworks = config != null && config.NetworkList != null ? config.GetAllNetworks() : new List<string>();
        }

        #region IAnalytics

        public void SendEvent(params string[] eventParam)
        {
            // A null value selects the SDK overload without a value.
            SendDesignEvent(eventParam, null);
        }

        public void SendEvent(string[] eventParams, float eventValue)
        {
            SendDesignEvent(eventParams, eventValue);
        }

        public void SendEvent(string eventName, float eventValue)
        {
            SendDesignEvent(new[] { eventName }, eventValue);
        }

        public void SendMonetizationEvent(LoadedIap iap, IAPConfigItem package, string place, string receipt, string signature)
        {
            if (isDisposed || iap == null)
            {
                return;
            }
            // The price is converted to whole cents with rounding: a price of 0.99 gives 98.999…
            // before rounding and 99 after.
            int amountInCents = (int)Math.Round(iap.price * 100f);
            string itemType = package != null ? package.AnalyticsType : string.Empty;
            // Purchases are routed by the fixed key "Purchase", not by product.
            foreach (var network in GetNetworks("Purchase"))
            {
                if (network == GameAnalyticsNetwork)
                {
                    // A missing package sends an empty item type rather than skipping the event.
                    global::GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(iap.currency, amountInCents, itemType, iap.bundleId, place, receipt, signature);
                }
                else if (network == DumpNetwork)
                {
                    Debug.Log("[Analytics] purchase " + iap.bundleId + " " + iap.currency + " " + amountInCents + " " + place);
                }
            }
        }

        public void SendMaliStoneEvent(int level)
        {
            // Level 5 becomes "Level5"; the invariant culture keeps the digits in a form that does
            // not depend on the device locale.
            SendProgression("MileStone", "Level" + level.ToString(CultureInfo.InvariantCulture));
        }

        public void SendEndTutorialEvent()
        {
            SendProgression("Tutorial", "End");
        }

        public void Dispose()
        {
            // Once set, every send method returns at once, and the cleared default list also
            // leaves unlinked events with no network.
            isDisposed = true;
            defaultNetworks.Clear();
        }

        #endregion

        #region Private

        private void SendDesignEvent(string[] eventParams, float? eventValue)
        {
            if (isDisposed || eventParams == null || eventParams.Length == 0)
            {
                return;
            }
            string eventName = string.Join(EventSeparator, eventParams);
            // Routing uses only the first parameter, so "Shop:Open" and "Shop:Close" share the
            // networks configured for "Shop".
            foreach (var network in GetNetworks(eventParams[0]))
            {
                if (network == GameAnalyticsNetwork)
                {
                    if (eventValue.HasValue)
                    {
                        global::GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, eventValue.Value);
                    }
                    else
                    {
                        global::GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);
                    }
                }
                else if (network == DumpNetwork)
                {
                    Debug.Log("[Analytics] " + eventName + (eventValue.HasValue ? " = " + eventValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty));
                }
            }
        }

        private void SendProgression(string progression01, string progression02)
        {
            if (isDisposed)
            {
                return;
            }
            foreach (var network in GetNetworks(progression01))
            {
                if (network == GameAnalyticsNetwork)
                {
                    // Progression is always reported with the Complete status.
                    global::GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, progression01, progression02);
                }
                else if (network == DumpNetwork)
                {
                    Debug.Log("[Analytics] progression " + progression01 + EventSeparator + progression02);
                }
            }
        }

        /// <summary>
        /// Returns the networks for an event name. The event's own links are used first, then its
        /// group's links, and otherwise the shared default list itself, which callers only iterate.
        /// </summary>
        private List<string> GetNetworks(string eventName)
        {
            List<LinkNetwork> links = null;
            AnalyticsEvent analyticsEvent = config != null ? config.GetEvent(eventName) : null;
            if (analyticsEvent != null)
            {
                links = analyticsEvent.networks;
                // The group is used only when the event lists no networks of its own.
                if ((links == null || links.Count == 0) && analyticsEvent.group != null)
                {
                    AnalyticsGroup group = config.GetGroup(analyticsEvent.group.groupName);
                    links = group != null ? group.networks : null;
                }
            }

            if (links == null || links.Count == 0)
            {
                return defaultNetworks;
            }

            var result = new List<string>();
            for (int i = 0; i < links.Count; i++)
            {
                AnalyticsNetwork network = config.GetNetwork(links[i].network);
                // Links to unknown or disabled networks are dropped, and a network linked twice is
                // added once.
                if (network != null && network.use && !result.Contains(network.name))
                {
                    result.Add(network.name);
                }
            }
            return result;
        }

        #endregion
    }
}
