/*
 * Contract for an analytics sink: generic events from string parts with an optional numeric value,
 * a purchase event carrying store receipt data, level and tutorial-end events, and disposal.
 */
using Assets.Scripts.IAP;

namespace Assets.Scripts.Engine.Analytics {
    public interface IAnalytics {
        /// <summary>
        /// Takes a variable number of string parts, so it can be called with any count of
        /// parameters.
        /// </summary>
        void SendEvent(params string[] eventParam);

        void SendEvent(string[] eventParams, float eventValue);

        void SendEvent(string eventName, float eventValue);

        void SendMonetizationEvent(LoadedIap iap, IAPConfigItem package, string place, string receipt, string signature);

        void SendMaliStoneEvent(int level);

        void SendEndTutorialEvent();

        void Dispose();
    }
}
