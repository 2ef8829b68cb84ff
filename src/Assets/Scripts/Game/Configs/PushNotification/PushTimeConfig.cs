/*
 * Integer timing limits for push notifications: an hour range, an interval and two end intervals.
 */
namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class PushTimeConfig
    {
        public int minShowHour;
        public int maxShowHour;
        public int interval;
        public int endOfferInterval;
        public int endContractInterval;
    }
}
