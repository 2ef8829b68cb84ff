/*
 * Base for scroll items. InitParentRect caches the parent as a RectTransform, or null when the
 * parent is not one.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public abstract class IScrollItem : MonoBehaviour
    {
        protected RectTransform parentRect;

        public void InitParentRect()
        {
            parentRect = transform.parent as RectTransform;
        }
    }
}
