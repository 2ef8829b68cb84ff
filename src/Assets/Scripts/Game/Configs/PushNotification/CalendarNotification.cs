/*
 * A notification with a fire date string, which CurrentValue parses using the dd/MM/yyyy HH:mm:ss
 * format.
 */
using System;
using UnityEngine;
using LitJson;

namespace Assets.Scripts.Game.Configs.PushNotification
{
    public class CalendarNotification : BaseNotification
    {
        public string       fireDate;

        [JsonIgnore]
        public DateTime CurrentValue
        {
            get
            {
                // .Value throws InvalidOperationException if toDate yields null.
                return fireDate.toDate("dd/MM/yyyy HH:mm:ss").Value;
            }
        }
    }
}
