/*
 * Fills a small panel with a power-up's name and level, and shows its grade-up button only when
 * CanGradeUp allows it. Init stores the power-up and type and must run before FillData or
 * OnGradeUpClick. A grade-up click refreshes the panel right away.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.Logic.PowerUps;
using Assets.Scripts.Game.Locale;

namespace Assets.Scripts.UI
{
    class PowerUpUIDescriptionSmall : MonoBehaviour
    {
        [SerializeField]
        private UILocale header;
        [SerializeField]
        private UILocale level;
        [SerializeField]
        private Button gradeUpButton;

       
        private IPowerUp powerUp;
        private PowerUpType type;

        public void Init(IPowerUp powerUp, PowerUpType type )
        {
            this.powerUp = powerUp;
            this.type = type;
            FillData();
        }

        public void FillData()
        {
            header.SetParams(powerUp.GetName());
            if (powerUp.IsAvailable())
            {
                level.SetParams(powerUp.GetLevel());
            }
            else
            {
                // An unavailable power-up is shown with level -1 rather than its real level.
                level.SetParams(-1);
            }
            gradeUpButton.gameObject.SetActive(powerUp.CanGradeUp());         
        }

        public void OnGradeUpClick()
        {
            if (powerUp.CanGradeUp())
            {
                powerUp.GradeUp();
                FillData();
            }
        }

        void Start()
        {
            // Forces unit scale on start, overriding whatever scale the object was given when it
            // was placed under its parent.
            transform.localScale = Vector3.one;
        }
    }
}
