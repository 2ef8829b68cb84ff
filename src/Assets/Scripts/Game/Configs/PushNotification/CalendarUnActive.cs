/*
 * Groups a list of UnactiveNotification entries with one reward and one shared set of notification
 * texts.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class CalendarUnActive
    {
        public List<UnactiveNotification> notificationsList;
        public UseResource                reward;
        public BaseNotification           locale;
    }
}
