/*
 * Runs the right-hand HUD: a scroll wheel with one item per craft slot. CreateWindow and a count
 * grade-up rebuild the wheel after making sure craftData has an entry for every place. Craft
 * start, craft end, moving to the garage, a timer skip and a place switch refresh each slot's
 * state on the wheel. A wheel selection is passed to the controller's RightHudPlaceClicked, and
 * the window opens and closes on ToCrafting2 transitions.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components.ScrollWheel;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.Game.UserData.Craft;
using UnityEngine;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.GameAnalytics;

namespace Assets.Scripts.UI.Windows
{
    internal class CarCraftRightHUD : BaseWindow
    {
        [SerializeField]
        private ScrollWheel scrollWheel;

        /// <summary>
        /// Every subscription made here is removed in OnDestroy.
        /// </summary>
        private void Awake()
        {
            GameController.BackButtonController.OnCarCraftView += SetCarViewPlace;
            GameController.ViewPathController.OnTransitionStart += OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd += OnTransitionEndCallback;
            GameController.UserData.carCraftData.OnCountGradeUp += OnCountGradeUpCallback;

            GameController.CarCraftController.OnStartCarCraft += CarCraftControllerOnOnStartCarCraft;
            GameController.CarCraftController.OnEndCraftCar += OnEndCraftCar;
            GameController.CarCraftController.OnMoveToGarage += OnOnMoveToGarage;
            GameController.CarCraftController.OnSkipCarTimer += UpdateMoveWheelState;
            GameController.CarCraftController.OnSwitchPlace += CarCraftControllerOnOnStartCarCraft;
            scrollWheel.OnSelectPlace += OnSelectedPlace;    
        }

        private void UpdateMoveWheelState()
        {
            UpdatePlacesState();
        }

        private void OnOnMoveToGarage(int i)
        {
            UpdatePlacesState();
        }

        private void OnEndCraftCar(int slot)
        {
            UpdatePlacesState();
        }

        private void CarCraftControllerOnOnStartCarCraft(int slotId)
        {
            // The wheel is given slotId + 1 here, while SetCarViewPlace passes its place
            // unchanged.
            scrollWheel.OnItemClick(slotId+1);
            UpdatePlacesState();
        }

        private void SetCarViewPlace(int place)
        {
            scrollWheel.OnItemClick(place);
        }

        public void OnSelectedPlace(int slotID)
        {
            GAHelper.Instance.DesignEvent(new [] { "CarCrartScreenSlotChanged_id", "slot_" + slotID });
            GameController.CarCraftController.RightHudPlaceClicked(slotID);
        }

        public override void CreateWindow()
        {
            FillPlaces();
        }


        private void OnCountGradeUpCallback()
        {
            FillPlaces();
        }

        /// <summary>
        /// CheckPlaces must run before Init and UpdatePlacesState, so every index below placeCount
        /// has an entry in craftData, which the bottom HUD indexes directly.
        /// </summary>
        private void FillPlaces()
        {
            int placeCount = GameController.CarCraftController.GetPlacesCount();
            CheckPlaces(placeCount);

            scrollWheel.Init(placeCount, GameController.CarCraftController.CurrentPlaceId);

            UpdatePlacesState();
        }

        /// <summary>
        /// Queries the controller for the state of each slot from 0 to placeCount - 1 and pushes it
        /// to the matching wheel item.
        /// </summary>
        private void UpdatePlacesState()
        {
            int placeCount = GameController.CarCraftController.GetPlacesCount();
            for (int i = 0; i < placeCount; i++)
            {
                scrollWheel.UpdateStateItem(i, GameController.CarCraftController.GetSlotState(i));
            }
        }

        /// <summary>
        /// Pads the list with empty entries and never shrinks it; for example, 3 entries and 5
        /// places add 2 entries.
        /// </summary>
        private void CheckPlaces(int placeCount)
        {
            CarCraftData data = GameController.UserData.carCraftData;
            if (placeCount > data.craftData.Count)
            {
                for(int i = data.craftData.Count; i < placeCount; i++)
                {
                    data.craftData.Add(new OneCarCraftData());
                }
            }
        }

        /// <summary>
        /// The window opens when the ToCrafting2 transition ends and closes when any other
        /// transition ends.
        /// </summary>
        private void OnTransitionEndCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.ToCrafting2)
            {
                WindowManager.WindowManager.Instance.Open(new OpenData(windowId), false);
            }
            else
            {
                WindowManager.WindowManager.Instance.Close(windowId, resetPrevious: false);
            }
        }

        /// <summary>
        /// Closing at the start of ToCrafting2 hides the HUD while the camera moves.
        /// </summary>
        private void OnTransitionStartCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.ToCrafting2)
            {
                WindowManager.WindowManager.Instance.Close(windowId, resetPrevious: false);
            }
        }

        private void OnDestroy()
        {
            scrollWheel.OnSelectPlace -= OnSelectedPlace;

            GameController.BackButtonController.OnCarCraftView -= SetCarViewPlace;
            GameController.ViewPathController.OnTransitionStart -= OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd -= OnTransitionEndCallback;
            GameController.UserData.carCraftData.OnCountGradeUp -= OnCountGradeUpCallback;

            GameController.CarCraftController.OnStartCarCraft -= CarCraftControllerOnOnStartCarCraft;
            GameController.CarCraftController.OnEndCraftCar -= OnEndCraftCar;
            GameController.CarCraftController.OnMoveToGarage -= OnOnMoveToGarage;
            GameController.CarCraftController.OnSkipCarTimer -= UpdateMoveWheelState;
            GameController.CarCraftController.OnSwitchPlace -= CarCraftControllerOnOnStartCarCraft;
        }
    }
}
