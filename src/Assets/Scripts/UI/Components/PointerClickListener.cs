/*
 * Relays Unity pointer clicks on this object as the onClick event. Reset clears every subscriber
 * at once.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components
{
    public class PointerClickListener : MonoBehaviour, IPointerClickHandler
    {
        public event Action onClick;
        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.SafeInvoke();
        }

        public void Reset()
        {
            onClick = null;
        }
    }
}
