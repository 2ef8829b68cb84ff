/*
 * Measures how long the pointer has been held on this object. A press resets the timer, each frame
 * adds delta time while the pointer stays down, and HoldTime reads 0 once it is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components
{
    public class PointerUpDownChecker : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private bool isPointerDown;
        private float holdTime;

        public float HoldTime
        {
            // Reads 0 after release, so a finished hold is never reported.
            get { return isPointerDown ? holdTime : 0f; }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPointerDown = true;
            holdTime = 0f;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;
        }

        private void Update()
        {
            if (isPointerDown)
            {
                holdTime += Time.deltaTime;
            }
        }
    }
}
