/*
 * Implements IPushAdapter for iOS without scheduling anything. Clearing, checking, cancelling and
 * scheduled messages do nothing, and IsEnabledNotificatios returns false. Both FireNotification
 * overloads only return a random id; the overload that takes data also writes that id into
 * data.notificationId.
 */
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Push
{
    public class IosPushAdapter : IPushAdapter
    {
        private System.Action<ExtraNotificationData> _onNotification;

        public IosPushAdapter(System.Action<ExtraNotificationData> listener)
        {
            _onNotification = listener;
        }

        public void ClearLocalNotifications()
        {

        }

        public void FireSheduleNotification(string message, int addSeconds)
        {

        }

        public void CheckNotifications()
        {

        }

        public void CancelNotification(int notificationId)
        {
        }


        public int FireNotification(string title, string subtitle, string tickerText, int secondsFromNow)
        {
            // The integer overload of Range excludes its upper bound, so the id runs from 0 to
            // int.MaxValue - 1 and is never the -1 the Android adapter returns on failure.
            int id = UnityEngine.Random.Range(0, int.MaxValue);
            return id;
        }

        public int FireNotification(string title, string subtitle, string tickerText, int secondsFromNow, ExtraNotificationData data)
        {
            int id = UnityEngine.Random.Range(0, int.MaxValue);
            data.notificationId = id;
            return id;
        }

        public bool IsEnabledNotificatios()
        {
            return false;
        }
    }
}
