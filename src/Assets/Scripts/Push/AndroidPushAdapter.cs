/*
 * Implements IPushAdapter for Android on top of the Prime31 Etcetera plugin, scheduling local
 * notifications and relaying received ones. The constructor subscribes to the plugin's
 * notificationReceivedEvent. Each received string is mapped by LitJson into ExtraNotificationData
 * and passed to the listener given at construction. Each plugin call is wrapped so that an
 * exception is logged instead of thrown, and both FireNotification overloads return -1 when
 * scheduling throws. BasePushData, also declared here, is the base for the typed push payloads.
 */
using System;
using Prime31;
using UnityEngine;
using Assets.Scripts.Game.Logic;
using PushNotification = Assets.Scripts.Game.Configs.PushNotification;

namespace Assets.Scripts.Push
{
    public class AndroidPushAdapter : IPushAdapter
    {
        private Action<ExtraNotificationData> OnNotification;

        public AndroidPushAdapter(Action<ExtraNotificationData> listener)
        {
            OnNotification = listener;
            Prime31.EtceteraAndroidManager.notificationReceivedEvent += OnNotificationListener;
        }

        void OnNotificationListener(string notify)
        {

            // LitJson maps the JSON onto ExtraNotificationData's public fields by name, so field
            // names must match what the sender encoded.
            ExtraNotificationData data = LitJson.JsonMapper.ToObject<ExtraNotificationData>(notify);
            OnNotification.SafeInvoke(data);
        }

        public void ClearLocalNotifications()
        {
            try
            {
                EtceteraAndroid.cancelAllNotifications();
            }
            catch(System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void FireSheduleNotification(string message, int addSeconds)
        {
            try
            {
                // The title and subtitle are the literal strings title and subtitle, the message
                // becomes the ticker text, and extraData is a fixed string rather than JSON.
                var config = new AndroidNotificationConfiguration(addSeconds, "title", "subtitle", message);
                config.extraData = "test push message";
                EtceteraAndroid.scheduleNotification(config);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void CheckNotifications()
        {
            try
            {
                EtceteraAndroid.checkForNotifications();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void CancelNotification(int notificationId)
        {
            try
            {
                EtceteraAndroid.cancelNotification(notificationId);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
        public int FireNotification(string title, string subtitle, string tickerText, int secondsFromNow)
        {
            try
            {
                var config = new AndroidNotificationConfiguration(secondsFromNow, title, subtitle, tickerText);
                int notificationId = EtceteraAndroid.scheduleNotification(config);
                return notificationId;
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            // Reached only after an exception, because the try block returns on success.
            return -1;
        }

        public int FireNotification(string title, string subtitle, string tickerText, int secondsFromNow, ExtraNotificationData data)
        {
            try
            {
                var config = new AndroidNotificationConfiguration(secondsFromNow, title, subtitle, tickerText);
                // The payload is serialized into extraData with Prime31's JSON encoder.
                config.extraData = Prime31.Json.encode(data);
                // Custom small and large icon resources are set only on API level 21 and above;
                // lower levels leave the icons unset.
                if (GameController.instance.AndroidApiVersion >= 21) {
                    config.smallIcon = "small_push_icon_gray";
                    config.largeIcon = "large_push_icon";
                }
                int notificationId = EtceteraAndroid.scheduleNotification(config);
                return notificationId;
                
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            return -1;
        }

        /// <summary>
        /// Always reports notifications as disabled.
        /// </summary>
        public bool IsEnabledNotificatios()
        {
            return false;
        }
    }


    /// <summary>
    /// Common fields for the typed push payloads: a notification type and an addSeconds value.
    /// </summary>
    public class BasePushData
    {
        public PushNotification.NotificationType type;
        public int addSeconds;
    }
}
