/*
 * Car shop HUD window that shows the car in the selected slot with its price, a hire-manager
 * prompt and the manager price bonus. It tracks the slot through car-change events and refills its
 * panels on slot changes, manager state changes and race-status changes for that slot. FixedUpdate
 * keeps the race-block plate in step with the car's isInRace flag. View-path transitions to Shop1
 * close the CarShopHUD window when they start and reopen it when they end. PlayerBubbleManager
 * requests a temporary bubble on its own GameObject at Start.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.BubbleManager
{
    class ManagerBubble1 : BaseWindow
    {
        [SerializeField] private GameObject managerHirePlane;
        [SerializeField] private CarInfoComponent carInfo;
        [SerializeField] private ResourceDrawer priceLabel;
        [SerializeField] private UILocale managerKoeffLabel;

        /// <summary>
        /// Stays 0 until the first car-change event; CreateWindow reads it to choose the car to
        /// show.
        /// </summary>
        private int currentSlot;
        [SerializeField] private GameObject topPanel;
        [SerializeField] private GameObject blockRacePlate;

        private void Awake()
        {
            GameController.ShopCarsController.OnCarChanged += OnCarChangedCallback;
            GameController.ViewPathController.OnTransitionStart += OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd += OnTransitionEndCallback;

            GameController.ManagerController.OnCurrentManagerStateChanged += OnCurrentManagerStateChangedCallback;
            GameController.ProxyController.OnSalonCustomize += ProxyControllerOnOnSalonCustomize;
            GameController.ShopCarsController.ChangeCarRaceStatus += ChangeCarRaceStatus;
        }

        private void OnDestroy()
        {
            GameController.ProxyController.OnSalonCustomize -= ProxyControllerOnOnSalonCustomize;
            GameController.ShopCarsController.OnCarChanged -= OnCarChangedCallback;
            GameController.ViewPathController.OnTransitionStart -= OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd -= OnTransitionEndCallback;

            GameController.ManagerController.OnCurrentManagerStateChanged -= OnCurrentManagerStateChangedCallback;
            GameController.ShopCarsController.ChangeCarRaceStatus -= ChangeCarRaceStatus;
        }

        private void ChangeCarRaceStatus(int slotId)
        {
            // Race-status changes for any other slot are ignored.
            if (slotId == currentSlot)
            {
                OneReadyCar car = GameController.UserData.inventoryData.GetCarByPlace(currentSlot);

                FillData(car);
            }
        }

        /// <summary>
        /// Hides the panels without clearing currentCar, so FixedUpdate still syncs the race plate.
        /// </summary>
        private void ProxyControllerOnOnSalonCustomize()
        {
            topPanel.SetActive(false);
            managerHirePlane.SetActive(false);
        }

        private void OnCurrentManagerStateChangedCallback()
        {
            OneReadyCar car = GameController.UserData.inventoryData.GetCarByPlace(currentSlot);

            FillData(car);
        }

        private void OnTransitionEndCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.Shop1)
                WindowManager.WindowManager.Open(WindowId.CarShopHUD);
        }

        private void OnTransitionStartCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.Shop1)
                WindowManager.WindowManager.Instance.Close(WindowId.CarShopHUD, false);
        }

        private void OnCarChangedCallback(int id, bool force)
        {
            currentSlot = id;
            OneReadyCar car = GameController.UserData.inventoryData.GetCarByPlace(id);

            FillData(car);
        }

        public override void CreateWindow()
        {
            base.CreateWindow();

            OneReadyCar car = GameController.UserData.inventoryData.GetCarByPlace(currentSlot);
            currentCar = car;
            FillData(car);
        }

        /// <summary>
        /// Null while the slot is empty, which makes FixedUpdate skip its check.
        /// </summary>
        private OneReadyCar currentCar;

        private void FillData(OneReadyCar car)
        {
            // The hire prompt is visible whenever no manager is hired, even for an empty slot.
            managerHirePlane.SetActive(GameController.ManagerController.currentManagerData == null);
            currentCar = car;
            if (car == null)
            {
                // For an empty slot, only the top panel is hidden; the race plate and the manager
                // label keep their previous state.
                topPanel.SetActive(false);
            }
            else
            {
                topPanel.SetActive(true);
                carInfo.InitComponent(GameController.ConfigManager.CarCraftConfig.GetCarByID(car.ID));
                priceLabel.Draw(car.GetPrice());

                if (GameController.ManagerController.currentManagerData == null)
                {
                    managerKoeffLabel.gameObject.SetActive(false);
                }
                else
                {
                    managerKoeffLabel.gameObject.SetActive(true);
                    // The label receives the count from GetPrice(false) and the percent form of
                    // the manager's price modifier as its two parameters.
                    int price = car.GetPrice(false).count;
                    int percentModifier =
                        GameController.ManagerController.GetPercentValue(
                            GameController.ManagerController.currentManagerGradableParams.priceModifier.GetValueFloat());
                    managerKoeffLabel.SetParams(price, percentModifier);
                }
                blockRacePlate.SetActive(car.isInRace);
            }
        }

        /// <summary>
        /// isInRace can change without an event, so it is polled here; SetActive is called only
        /// when the plate's state differs.
        /// </summary>
        void FixedUpdate()
        {
            if (currentCar != null &&
                blockRacePlate.gameObject.activeSelf != currentCar.isInRace)
            {
                blockRacePlate.SetActive(currentCar.isInRace);
            }
        }

        public void SellClick()
        {
            WindowManager.WindowManager.Open(WindowId.SellCarWindow);
        }

        public void OnManagerHireClick()
        {
            WindowManager.WindowManager.Open(WindowId.Managers);
        }

        public void CustomizeClick()
        {
            // Hides both panels on leaving for customization; a later FillData call shows them
            // again.
            GameController.instance.ToCustomiztionPlace();
            topPanel.SetActive(false);
            managerHirePlane.SetActive(false);
        }
    }

    /// <summary>
    /// At Start, asks the bubble manager to show TempBubble, passing this GameObject.
    /// </summary>
    public class PlayerBubbleManager : MonoBehaviour
    {
        void Start()
        {
            BubbleManager._instance.ShowBubble(BubbleId.TempBubble, gameObject);
        }
    }
}
