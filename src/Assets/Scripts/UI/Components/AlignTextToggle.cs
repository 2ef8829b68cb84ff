/*
 * Positions a toggle's text label vertically. Awake caches the label's RectTransform and applies
 * the toggle's starting state, and ChangeValue reapplies the position on each later change, always
 * keeping the label's x position unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class AlignTextToggle : MonoBehaviour
    {
        [SerializeField] Text label;
        [SerializeField] Toggle toggle;
        RectTransform rect;
        void Awake()
        {
            rect = label.GetComponent<RectTransform>();
            CheckLabelPosition(toggle.isOn);
        }

        public void ChangeValue(bool value)
        {
            CheckLabelPosition(value);
        }

        void CheckLabelPosition(bool value)
        {
            Vector2 pos = rect.anchoredPosition;
            if (value)
                pos.y = 6;
            else
                pos.y = 6;
            rect.anchoredPosition = pos;
        }
    }
}
