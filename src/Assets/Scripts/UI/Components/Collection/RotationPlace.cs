/*
 * Spins this object around its Y axis at speedRotation degrees per second. Rotation starts only
 * once delayPrevRotation seconds have passed since StartRotation. ResetRotation stops it and keeps
 * the current angle.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Components.Collection
{
    public class RotationPlace : MonoBehaviour
    {
        [SerializeField] private float speedRotation;
        [SerializeField] private float delayPrevRotation;
        
        private bool isStartRotation;
        private float currentTime;

        public void StartRotation()
        {
            isStartRotation = true;
            currentTime = 0;
        }

        private void Update()
        {
            if (isStartRotation)
            {
                currentTime += Time.deltaTime;
                if (currentTime > delayPrevRotation)
                {
                    var x = transform.rotation.eulerAngles.x;
                    var y = transform.rotation.eulerAngles.y;
                    var z = transform.rotation.eulerAngles.z;
                        
                    // Only yaw changes here: at speed 90, a 0.02 s frame adds 1.8 degrees.
                    transform.rotation = Quaternion.Euler(x, y + speedRotation * Time.deltaTime, z);
                }
            }
        }

        public void ResetRotation()
        {
            isStartRotation = false;
        }
    }
}
