/*
 * Stores one scheduled notification: its id, fire time, type and place id.
 */
using Assets.Scripts.Game.Configs.PushNotification;

namespace Assets.Scripts.Game.UserData.PushData
{
    public class NotificationItem
    {
        public int notificationId;
        public int fireTime;
        public NotificationType type;
        public int placeId;

    }
}
