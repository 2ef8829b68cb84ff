/*
 * Regular-calendar settings as plain data: a day count, an hour, minute and second triple, and a
 * UseResource reward.
 */
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class CalendarRegularSettings
    {
        public int                                          addDays;
        public int                                          showHours;
        public int                                          showMinutes;
        public int                                          showSeconds;

        public UseResource                                  reward;
    }
}
