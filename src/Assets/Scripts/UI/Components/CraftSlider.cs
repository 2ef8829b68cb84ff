/*
 * Wraps a Unity slider as a whole-number point value for one indexed parameter.
 * ChangePointPosition animates the value without raising OnChange. SetValue jumps straight to the
 * value and raises OnChange with the slider's index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class CraftSlider : MonoBehaviour
    {
        [SerializeField]
        private Slider slider;

        private int currentValue;
        private int sliderIndex;
        public delegate void ChangeValue(int value, int index);

        public event ChangeValue OnChange;


        /// <summary>
        /// Starts at 0 without raising OnChange. The index is what OnChange later reports.
        /// </summary>
        public void Init(string paramName, int index)
        {
            sliderIndex = index;
            currentValue = 0;
            slider.value = currentValue;
        }

        /// <summary>
        /// Subtracts the change and clamps the result to 0–3. For example, 1 minus 2 gives 0, and 2
        /// minus -3 gives 3. The slider then bounces to that value over half a second.
        /// </summary>
        public void ChangePointPosition(int changeValue)
        {
            currentValue = Mathf.Clamp(currentValue - changeValue, 0, 3);
            slider.DOValue(currentValue, 0.5f).SetEase(Ease.OutBounce);
        }

        /// <summary>
        /// The value is not clamped here, unlike in ChangePointPosition.
        /// </summary>
        public void SetValue(int value)
        {
            currentValue = value;
            slider.value = currentValue;
            if (OnChange != null)
            {
                OnChange(currentValue, sliderIndex);
            }
        }

        public int CurrentValue
        {
            get
            {
                return currentValue;
            }
        }
    }
}
