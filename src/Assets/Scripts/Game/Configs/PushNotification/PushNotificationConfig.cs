/*
 * Root of the push-notification config. It groups the timing, calendar and localized text
 * sections, and has two lookups that find texts by notification type or by last user action.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class PushNotificationConfig
    {
        public List<LocaleNotification>             localization;
        public PushTimeConfig                       timeConfig;
        public List<CalendarNotification>           calendarNotifications;
        public List<LocaleUnActiveNotification>     localeCalendarRegular;
        public CalendarRegularSettings              calendarRegular;
        public CalendarActiveConfig                 calendarActive;
        public CalendarUnActive                     calendarUnActive;
        public int unitNotificationDelay;
        public int managerNotificationDelay;

        /// <summary>
        /// Linear search: the first entry with a matching type wins, and null means there is no
        /// text for that type.
        /// </summary>
        public LocaleNotification GetLocalizationFromType(NotificationType type)
        {
            return localization.FirstOrDefault(item => item.type == type);
        }

        /// <summary>
        /// Same rule for localeCalendarRegular: the first entry matching the action, or null.
        /// </summary>
        public LocaleUnActiveNotification GetCalendarRegularLocalization(Assets.Scripts.Game.PusnNotification.LastUserAction lastAction)
        {
            return localeCalendarRegular.FirstOrDefault(item => item.action == lastAction);
        }

    }
}
