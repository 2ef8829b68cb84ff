/*
 * Holds the active-calendar days. GetNextDay returns the first entry, in list order, whose day
 * differs from lastDay, or null when none does.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class CalendarActiveConfig
    {
        public List<CalendarActive> days;

        public CalendarActive GetNextDay(System.DayOfWeek lastDay)
        {
            return days.FirstOrDefault(item => item.day != lastDay);
        }
    }
}
