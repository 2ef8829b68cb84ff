/*
 * Caps layout elements at maxWidth once the measured rect gets too wide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class MaxWidthComponent : MonoBehaviour
    {
        [SerializeField]
        private float maxWidth;
        [SerializeField]
        private RectTransform rect;

        [SerializeField]
        private List<LayoutElement> layout;

        /// <summary>
        /// Example: maxWidth 300 and a rect width of 320 set every element's preferredWidth to 300.
        /// A width of 280 leaves them unchanged, because earlier caps are never reset.
        /// </summary>
        public void CheckWidth()
        {
            if (rect.rect.width >= maxWidth)
            {
                for (int i = 0; i < layout.Count; i++)
                {
                    layout[i].preferredWidth = maxWidth;
                }
            }
        }

        public void AddLayout(LayoutElement layoutElement)
        {
            layout.Add(layoutElement);
        }
    }
}
