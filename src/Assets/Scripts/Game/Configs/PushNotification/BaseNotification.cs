/*
 * Title, subtitle and ticker text shared by the notification configs derived from it.
 */
namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class BaseNotification
    {
        public string title;
        public string subTitle;
        public string tickerText;
    }
}
