/*
 * Holds the data for one scheduled push notification. GetLocale copies its three text fields into
 * a BaseNotification and leaves timing, type and extra data behind.
 */
namespace Assets.Scripts.Game.PusnNotification
{
    using Configs.PushNotification;
    using Assets.Scripts.Push;

    public class PushNotification
    {
        public int addSeconds;

        public PushType type;

        public string title;

        public string subtitle;

        public string tickerText;

        public ExtraNotificationData extraData;

        public int showUnixTime;

        public BaseNotification GetLocale()
        {
            return new BaseNotification()
                {
                    tickerText = this.tickerText,
                    title = this.title,
                    subTitle = this.subtitle
                };
        }
    }
}
