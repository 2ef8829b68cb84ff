/*
 * Hooks the left-side button rotation to GameController events. RotateButtons runs once in Start
 * and again whenever GameController raises RotateButtons. Each call goes through
 * EnableOnlyDefaultButtons, and Awake seeds the default set with Settings.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.WindowManager;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Components.LeftButtons
{
    public class RotationButtonsController : MonoBehaviour
    {
        private float currentTime;
        private float checkTime = 5f;
        private bool IsOfferActive;

        [SerializeField]
        private List<LeftButton> buttonList;

        List<ButtonTypes> defaultButtons;

        /// <summary>
        /// Subscribes in Awake and builds defaultButtons here, so both exist before the first
        /// RotateButtons call in Start.
        /// </summary>
        void Awake()
        {
            GameController.instance.RotateButtons += RotateButtons;
            defaultButtons = new List<ButtonTypes>();
            defaultButtons.Add(ButtonTypes.Settings);
        }

        void Start()
        {
            currentTime = 0;
            GameController.instance.OnUISceneLoadedEvent += AfterLoadUI;
            RotateButtons();
        }

        /// <summary>
        /// Removes its own subscription, so it runs for the first UI scene load only.
        /// </summary>
        private void AfterLoadUI()
        {
            GameController.instance.OnUISceneLoadedEvent -= AfterLoadUI;
        }

        public void RotateButtons()
        {
            EnableOnlyDefaultButtons();
        }

        private void EnableOnlyDefaultButtons()
        {

        }
    }
}
