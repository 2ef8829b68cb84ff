/*
 * Serializable payload attached to a notification: its type, fired time, id, quest id and an offer
 * config; IosPushAdapter writes its generated id into notificationId.
 */
using Assets.Scripts.Game.Configs;
using PushNotification = Assets.Scripts.Game.Configs.PushNotification;

namespace Assets.Scripts.Push
{
    [System.Serializable]
    public class ExtraNotificationData
    {
        public PushNotification.NotificationType type;
        public int firedTime;
        public int notificationId;
        public int questId;
        public OfferConfig offer;
    }
}
