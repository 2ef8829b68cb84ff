/*
 * Badge for one notification key. It shows an exclamation mark while the manager's state flag for
 * the key is set, and otherwise shows a count when the stored value is positive. It subscribes to
 * the manager's OnValueChange in Start, ignores events for other keys, and unsubscribes in
 * OnDestroy.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.UI
{
    public class UINotification : MonoBehaviour
    {
        [SerializeField] private string key;
        [SerializeField] private GameObject notificationContainer;
        [SerializeField] private UILocale notificationValue;
        [SerializeField] private GameObject exlamationNotification;
        [SerializeField] private GameObject countNotification;

        /// <summary>
        /// Starting at int.MinValue means the first positive count always plays the sticker sound.
        /// </summary>
        private int lastValue = int.MinValue;

        /// <summary>
        /// Must be called before Start to take effect, because Start reads key to decide whether to
        /// subscribe.
        /// </summary>
        public void Init(string key)
        {
            this.key = key;
        }

        void Start()
        {
            // The key "default" hides the whole badge and skips subscribing, so it never updates.
            if (key == "default") {
                notificationContainer.SetActive(false);
                return;
            }
            GameController.UiNotificationManager.OnValueChange += UpdateValue;
            UpdateValue(key, UiNotificationType.Value);
            UpdateValue(key, UiNotificationType.State);
        }

        void UpdateValue(string key, UiNotificationType type)
        {
            if (this.key != key)
            {
                return;
            }
            if (type == UiNotificationType.State)
            {
                var state = GameController.UiNotificationManager.GetState(key);
                exlamationNotification.SetActive(state);
                countNotification.SetActive(!state);
                // When the flag clears, the count is re-read so that the count badge, just
                // switched on, matches the current value and hides again if that value is zero or
                // unset.
                if (!state)
                {
                    UpdateValue(key, UiNotificationType.Value);
                }
            }
            else if (type == UiNotificationType.Value)
            {
                var count = GameController.UiNotificationManager.GetValue(key);

                // GetValue returns -1 for a key never set, so such keys hide the count badge. The
                // sound plays only when the positive count differs from the last one shown.
                if (count > 0)
                {
                    if (count != lastValue)
                    {
                        lastValue = count;
                        SoundsController.instance.PlaySound(SoundEvent.sticker);
                    }
                    countNotification.SetActive(true);
                    notificationValue.SetParams(count);
                }
                else
                {
                    countNotification.SetActive(false);
                }

            }

        }

        void OnDestroy()
        {
            GameController.UiNotificationManager.OnValueChange -= UpdateValue;
        }
    }
}
