/*
 * Writes hours, minutes and seconds into a localized time label, skipping the update while the
 * object is inactive in the hierarchy.
 */
using Assets.Scripts.Game.Locale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class QuestTimeComponent : MonoBehaviour
    {
        [SerializeField] 
        private Text timeLeft;
        [SerializeField]
        private UILocale time;

        public void SetTime(int hours, int minutes, int seconds)
        {
            if (!gameObject.activeInHierarchy) return;

            time.SetParams(new object[] {hours, minutes, seconds});
        }
    }
}
