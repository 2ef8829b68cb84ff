/*
 * One scheduled entry: a day number and a time string.
 */
namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class UnactiveNotification
    {
        public int                  dayNumber;
        public string   showTime;
    }
}
