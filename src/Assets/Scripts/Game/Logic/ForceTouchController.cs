/*
 * Tracks the hardest press of the first touch as a fraction of that touch's maximum possible
 * pressure, and resets the peak when a new touch begins. A force touch is reported once that peak
 * exceeds the configured threshold. The peak is polled every frame and updates only on devices
 * that report touch pressure. The values are also shown through the debug string viewer.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class ForceTouchController : MonoBehaviour
    {
        public float lastMaxForce;
        
        // How hard you have to press before it registers.
        private float forcePower = 0.1f;
        
        void Start()
        {
            // The 0.1 default holds only until Start replaces it with the value from general
            // settings.
            forcePower = GameController.ConfigManager.GeneralSettings.forcePower;
            lastMaxForce = 0;
        }

        void Update()
        {
            if (Input.touchPressureSupported)
            {
                DebugStringViewer.instance.AddString("pressure", "pressure supported");

                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        lastMaxForce = 0;
                    }
                    
                    var tMaximumPossiblePressure = Input.GetTouch(0).maximumPossiblePressure;
                    var tPressure = Mathf.Clamp(Input.GetTouch(0).pressure, 0, tMaximumPossiblePressure);
                    
                    DebugStringViewer.instance.AddString("pressure", string.Format("pressure: {0}", tPressure));

                    // Example: pressure 3 with a maximum of 6 gives 0.5, which is above a
                    // forcePower of 0.1 and counts as a force touch.
                    var tPowerPercentage = tPressure / tMaximumPossiblePressure;
                    
                    DebugStringViewer.instance.AddString("percent power ", string.Format("percent_power: {0}", tPowerPercentage));
                    DebugStringViewer.instance.AddString("min power ", string.Format("min power: {0}", forcePower));
                    
                    // The peak is kept rather than the current value, so IsForceTouch stays true
                    // after the press eases or ends, until the next touch begins.
                    if (tPowerPercentage > lastMaxForce)
                    {
                        lastMaxForce = tPowerPercentage;
                    }
                }
            }
        }

        public bool IsForceTouch
        {
            get
            {
               return lastMaxForce > forcePower;
            }
        }
    }
}
