/*
 * Drives one power-up's on-screen button. Start looks up the power-up for the serialized type from
 * GameController.PowerUpsController, passes it to the small description panel, and subscribes to
 * grade invalidation. Each frame, Update shows or hides the object by availability. It sets the
 * icon's alpha to half while the power-up is inactive and full while it is active. It then picks a
 * localized status token and fills it with hours, minutes and seconds. OnClick activates the
 * power-up only when it can be activated.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.PowerUps;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    class PowerUpUIController : MonoBehaviour
    {
        [SerializeField]
        private UILocale textStatus;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private String readyToken;
        [SerializeField]
        private String timeToActiveToken;
        [SerializeField]
        private String cooldownToken;

        [SerializeField]
        private PowerUpType type;
        [SerializeField]
        private PowerUpUIDescriptionSmall description;
       
        /// <summary>
        /// Assigned in Start; Update, the grade callback and OnClick all dereference it, so they
        /// rely on Start having run first.
        /// </summary>
        private IPowerUp powerUp;

        private void Start()
        {
            powerUp = GameController.PowerUpsController.GetPowerUpByType(type);
            description.Init(powerUp, type);
            GameController.GradeController.OnInvalidate += OnGradeInvalidateCallback;
        }

        /// <summary>
        /// Unity does not call Update on an inactive GameObject, so this event is what brings a
        /// hidden button back once the power-up becomes available.
        /// </summary>
        private void OnGradeInvalidateCallback()
        {   
            if((powerUp.IsAvailable() && gameObject.activeSelf == false))
            {
                gameObject.SetActive(true);
            }
        }
 
        private void Update()
        {
            if (powerUp.IsAvailable() && gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }
            if (powerUp.IsAvailable() == false && gameObject.activeSelf == true)
            {
                gameObject.SetActive(false);
            }
            if (powerUp.IsActive() == false)
            {
                icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0.5f);

                // Inactive and ready shows the ready token with no parameters; otherwise the
                // countdown to activation is shown.
                if (powerUp.CanActivate())
                {
                    
                    textStatus.SetNewToken(readyToken);
                }
                else
                {
                    int hours = 0;
                    int minuts = 0;
                    int seconds = 0;
                    // A negative remaining time leaves all three parameters at zero.
                    if (powerUp.TimeToActive() >= 0)
                    {
                        TimeSpan t = TimeSpan.FromSeconds(powerUp.TimeToActive());

                        // Days are folded into the hour count, so 90061 seconds (1 day, 1 h, 1
                        // min, 1 s) is shown as 25 hours, 1 minute, 1 second.
                        hours = t.Hours + t.Days * 24;
                        minuts = t.Minutes;
                        seconds = t.Seconds;
                    }
                    textStatus.SetNewToken(timeToActiveToken);
                    textStatus.SetParams(hours, minuts, seconds);                    
                }
            }
            else
            {
                icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 1f);
                int hours = 0;
                int minuts = 0;
                int seconds = 0;
                

                // While active, the same hour/minute/second split is applied to the time until the
                // effect ends, again showing zeros when the value is negative.
                if (powerUp.TimeToEnd() >= 0)
                {
                    TimeSpan t = TimeSpan.FromSeconds(powerUp.TimeToEnd());

                    hours = t.Hours + t.Days * 24;
                    minuts = t.Minutes;
                    seconds = t.Seconds;
                }

                textStatus.SetNewToken(cooldownToken);
                textStatus.SetParams(hours, minuts, seconds);
            }
        }


        /// <summary>
        /// Does nothing when CanActivate is false, so repeated clicks during a countdown have no
        /// effect.
        /// </summary>
        public void OnClick()
        {
            if (powerUp.CanActivate())
            {
                powerUp.Activate();
            }
        }
    }
}
