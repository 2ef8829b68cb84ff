/*
 * One weekday entry with two time strings and two sets of notification texts.
 */
using System;
using Assets.Scripts.Game.Configs.PushNotification;
using UnityEngine;

namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class CalendarActive
    {
        public DayOfWeek          day;
        public string    firstTime;
        public string    secondTime;
        public BaseNotification firstLocale;
        public BaseNotification secondLocale;

        /// <summary>
        /// Returns true when a uniform roll between 0 and 1 exceeds 0.5, so about half the time.
        /// </summary>
        public bool IsFirstTime()
        {
            return UnityEngine.Random.Range(0f, 1f) > 0.5f;
        }
    }
}
