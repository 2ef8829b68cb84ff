/*
 * Notification texts tagged with a NotificationType, which PushNotificationConfig looks up.
 */
namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class LocaleNotification : BaseNotification
    {
        public NotificationType type;
    }
}
