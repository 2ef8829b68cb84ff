/*
 * Tracks scheduled push notifications so they can be looked up, added, cancelled and saved as
 * JSON. The list stays null until FromJson runs, and FromJson creates it when the JSON lacks one.
 * Every change calls Invalidate, and NeedSave reports the change until MarkAsSaved.
 */
using Assets.Scripts.Game.Configs.PushNotification;
using Assets.Scripts.Game.PusnNotification;
using Assets.Scripts.Push;
using LitJson;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Assets.Scripts.Game.UserData.PushData
{
    public class NotificationsData : IUserData
    {
        public List<NotificationItem> scheduledNotifications; 
        public DayOfWeek lastSheduleDay;
        public PushNotification lastNotification;
        
        [JsonIgnore]
        private bool needSave;

        public NotificationsData() { }


        /// <summary>
        /// Matches on type and fire time together; AddNotification itself does not check for an
        /// existing match.
        /// </summary>
        public bool ExistNotification(NotificationType type, int firedTime)
        {
            var element = scheduledNotifications.FirstOrDefault(item => item.type == type && item.fireTime == firedTime);
            return element != null;
        }

        public void AddNotification(ExtraNotificationData notificationData)
        {
            // placeId is not copied, so it stays 0 on items added here.
            scheduledNotifications.Add(new NotificationItem()
            {
                fireTime = notificationData.firedTime,
                notificationId = notificationData.notificationId,
                type = notificationData.type 
            });
            Invalidate();
        }

        public void CancelNotification(int notificationId)
        {
            // Removes only the first item with this id, and marks the data dirty only when
            // something was removed.
            var notification = scheduledNotifications.FirstOrDefault(item => item.notificationId == notificationId);

            if (notification != null)
            {
                scheduledNotifications.Remove(notification);
                Invalidate();
            }
        }

        public void CancelAllNotifications()
        {
            // Marks the data dirty even when the list was already empty.
            scheduledNotifications.Clear();
            Invalidate();
        }

        #region IUserData

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject<NotificationsData>(data, this);

            if (scheduledNotifications == null)
                scheduledNotifications = new List<NotificationItem>(); 
        }

        public bool NeedSave()
        {
            return needSave;
        }

        public void MarkAsSaved()
        {
            needSave = false;
        }

        public void Invalidate()
        {
            needSave = true;
        }

        #endregion
    }
}
