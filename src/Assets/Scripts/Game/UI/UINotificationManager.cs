/*
 * Stores a count and an on/off flag for each notification key. OnValueChange is raised with the
 * key and with which kind changed, Value or State. Listeners read the new data back through
 * GetValue and GetState. Each kind lives in its own dictionary, so a key can have a count, a flag,
 * or both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.UI
{
    public class UINotificationManager
    {

        private Dictionary<string, int> notificationValues;
        private Dictionary<string, bool> notificationState; 

        public Action<string, UiNotificationType> OnValueChange;

        public UINotificationManager()
        {
            notificationValues = new Dictionary<string, int>();
            notificationState = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Raises the event only for a new key or a changed value. Setting the same value again is
        /// silent.
        /// </summary>
        public void SetNotificationValue(string name, int value)
        {
            if (notificationValues.ContainsKey(name))
            {
                if (notificationValues[name] != value)
                {
                    notificationValues[name] = value;
                    OnValueChange.SafeInvoke(name, UiNotificationType.Value);
                }
            }
            else
            {
                notificationValues.Add(name, value);
                OnValueChange.SafeInvoke(name, UiNotificationType.Value);
            }
        }

        public void SetNotificationToggle(string name, bool value)
        {
            if (notificationState.ContainsKey(name))
            {
                if (notificationState[name] != value)
                {
                    notificationState[name] = value;
                    OnValueChange.SafeInvoke(name, UiNotificationType.State);
                }
            }
            else
            {
                notificationState.Add(name, value);
                OnValueChange.SafeInvoke(name, UiNotificationType.State);
            }
        }

        public int GetValue(string key)
        {
            // A key that was never set returns -1, so callers can tell it apart from a count of
            // zero.
            if (notificationValues.TryGetValue(key, out int value))
            {
                return value;
            }

            return -1;
        }

        public bool GetState(string key)
        {
            if (notificationState.TryGetValue(key, out bool result))
            {
                return result;
            }

            // A key with no stored flag reads as off.
            return false;
        }
    }
}
