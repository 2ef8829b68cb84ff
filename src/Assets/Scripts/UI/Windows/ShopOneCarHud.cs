/*
 * Drives a scroll wheel of shop car slots and shows the car at the chosen slot. Awake subscribes
 * to capacity, car count, salon view and post-sale slot events and to the wheel's selection, and
 * OnDestroy removes the controller subscriptions. FillRightHud rebuilds the wheel with one entry
 * per normal and overcap place, picks the place to show and sets each entry's state. It runs on
 * open, on capacity or car count changes and after a sell button tap. Selecting a wheel entry logs
 * the slot and shows its car through IDPressed.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components.ScrollWheel;
using Assets.Scripts.UI.WindowManager;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    class ShopOneCarHud : BaseWindow
    {
        [SerializeField]
        private ScrollWheel scrollWheel;

        private int currentPlace;

        private void Awake()
        {
            GameController.ShopCarsController.OnCapacityChanged += OnCapacityChangedCallback;
            GameController.ShopCarsController.OnCarsCountChanged += OnCarChangedChangedCallback;
            GameController.BackButtonController.OnSalonView += OnSalonView;
            GameController.ShopCarsController.OnSelectNewSlotAfterSell += OnSelectNewSlotAfterSell;

            scrollWheel.OnSelectPlace += OnSelectPlace;

            currentPlace = 1;
        }

        private void OnSelectNewSlotAfterSell(int placeId)
        {
            scrollWheel.OnItemClick(placeId);
        }

        private void OnDestroy()
        {
            GameController.ShopCarsController.OnCapacityChanged -= OnCapacityChangedCallback;
            GameController.ShopCarsController.OnCarsCountChanged -= OnCarChangedChangedCallback;
            GameController.BackButtonController.OnSalonView -= OnSalonView;
            GameController.ShopCarsController.OnSelectNewSlotAfterSell -= OnSelectNewSlotAfterSell;
        }

        private void OnSalonView(int placeId)
        {
            // The wheel follows the salon view only when a car is selected; a selectedCarNum of 0
            // leaves it unchanged.
            if (GameController.ShopCarsController.selectedCarNum != 0)
            {
                scrollWheel.OnItemClick(placeId);
            }
        }

        private void OnSelectPlace(int place)
        {
            GAHelper.Instance.DesignEvent("ShopScreenSlotChanged_id", place.ToString());
            IDPressed(place);
        }

        private void OnCarChangedChangedCallback(int obj)
        {
            FillRightHud();
        }

        private void OnCapacityChangedCallback()
        {
            FillRightHud();
        }

        public override void CreateWindow()
        {
            FillRightHud();
            base.CreateWindow();
        }

        private void FillRightHud()
        {
            int placeId = GameController.ShopCarsController.selectedCarNum;
            // During the tutorial the wheel opens at the lowest place among cars not in a race:
            // cars at place 3 (racing), 5 and 2 give 2. If every car is racing or there are none,
            // placeId stays int.MaxValue.
            if (GameController.TutorialController.isTutorStarted)
            {
                placeId = int.MaxValue;
                Game.UserData.InventoryData data = GameController.UserData.inventoryData;
                for (int count = 0; count < data.cars.Count; count++)
                {
                    Game.UserData.OneReadyCar car = data.cars[count];
                    if (car.isInRace)
                    {
                        continue;
                    }
                    placeId = Math.Min(placeId, car.placeNum);
                }
            }

            // Overcap places are counted after the normal ones.
            int count_places = GameController.ShopCarsController.GetPlacesCount() + GameController.ShopCarsController.OvercapCarPlacesCount;

            scrollWheel.Init(count_places, placeId);
            IDPressed(placeId);

            UpdateScrollState();
        }

        private void UpdateScrollState()
        {
            for (int count = 0; count < GameController.ShopCarsController.GetPlacesCount() + GameController.ShopCarsController.OvercapCarPlacesCount; count++)
            {
                // Entries at or past the normal place count are locked, and earlier ones take the
                // slot state cast to WheelState. With 4 places and 2 overcap, indexes 4 and 5 are
                // LockOut.
                scrollWheel.UpdateStateItem(count, count >= GameController.ShopCarsController.GetPlacesCount() ? WheelState.LockOut : (WheelState)GameController.ShopCarsController.GetSlotState(count));
            }
        }

        public void OnSellButtonClick()
        {
            GameController.ShopCarsController.SellCurrentCar();
            // Rebuilt after selling, since the car count and the place to show may have changed.
            FillRightHud();
        }
        
        public void IDPressed(int placeId)
        {
            GameController.ShopCarsController.VewCar(placeId, false);
        }
    }
}
