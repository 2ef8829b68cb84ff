/*
 * Manages the player's car garage: capacity and tier upgrades, the selected slot, adding and
 * selling cars, and an overcap count of slots beyond capacity. Two GradeParam objects hold
 * capacity and tier, built from the saved grade levels and the config. Their GradeToLevel requests
 * run SizeGrade or TierGrade. These check locks and price, raise the saved grade and invalidate
 * it. The saved data's change events then refresh the GradeParam levels. Views such as
 * CarShopPlace follow selectedCarNum through OnCarChanged and the sell events. The overcap count
 * is kept in inventory data and updated through GetOvercapPlaceId and DecrementOvercap.
 */
namespace Assets.Scripts.Game.Logic.Shop
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Game.CarCustomization;
    using Assets.Scripts.Game.Configs;
    using Assets.Scripts.Game.Logic.Modify;
    using Assets.Scripts.Game.UserData;
    using Assets.Scripts.Game.UserResources;
    using Assets.Scripts.GameAnalytics;
    using Assets.Scripts.UI;
    using Assets.Scripts.UI.Components.ScrollWheel;
    using Assets.Scripts.UI.WindowManager;
    using Assets.Scripts.UI.Windows;

    internal class ShopCarsController
    {
        /// <summary>
        /// Unlike tier, capacity is also scaled by the CarShopSizeModifier.
        /// </summary>
        public GradeParam GarageCapacity;        
        private GradeParam tier;

        private CarsShopData data;
        private ShopCarsConfig settings;
        /// <summary>
        /// Slot index of the selected car. VewCar sets it, CarShopPlace resets it to 0 on entering
        /// Shop1, and SellCurrentCar sells the car in this slot.
        /// </summary>
        public int selectedCarNum;
        public Action<int> ChangeCarRaceStatus;

        public ShopCarsController()
        {
            this.data = GameController.UserData.carShop;
            this.settings = GameController.ConfigManager.ShopCarsConfig;

            this.GarageCapacity = new GradeParam(this.data.currentCapacityGrade, GradeLockType.CarShopSize, this.settings.baseCapasity, this.settings.capasityGrades, ModifierId.CarShopSizeModifier);
            this.GarageCapacity.GradeToLevel += this.GarageCapacityOnGradeToLevel;
            this.tier = new GradeParam(this.data.currentTierGrade, GradeLockType.CarShopTier, this.settings.baseTier, this.settings.tierGrades);
            this.tier.GradeToLevel += this.TierOnGradeToLevel;

            GameController.UserData.carShop.OnCapacityChanged += this.OnCapacityChangedCallback;
            GameController.UserData.carShop.OnTierChanged += this.OnTierChangedCallback;

            // One-shot subscription: the handler removes itself after its first run.
            GameController.instance.OnUISceneLoadedEvent += this.CheckNotificationAfterUILoad;

            GameController.UserData.OnReloadUserData += this.UserDataOnOnReloadUserData;
        }

        public event Action OnCapacityChanged;

        public event Action<int> OnCarsCountChanged;

        public event Action OnBackToNormalPressed;

        public event Action<int, bool> OnCarChanged;

        public event Action OnCarSold;

        public event Action OnSellCar;

        public event Action OnSellCarImmediately;

        public event Action<int> OnSelectNewSlotAfterSell;

        /// <summary>
        /// Every write invalidates the inventory data, so the overcap count is stored with it.
        /// </summary>
        public int OvercapCarPlacesCount
        {
            get
            {
                return GameController.UserData.inventoryData.OverCapCarNumber;
            }

            private set
            {
                GameController.UserData.inventoryData.OverCapCarNumber = value;
                GameController.UserData.inventoryData.Invalidate();
            }
        }

        private void UserDataOnOnReloadUserData()
        {
            // Reloaded user data replaces the carShop object, so the cached reference and both
            // grade levels are refreshed.
            this.data = GameController.UserData.carShop;
            this.GarageCapacity.UpdateLevel(this.data.currentCapacityGrade);
            this.tier.UpdateLevel(this.data.currentTierGrade);
        }

        private void CheckNotificationAfterUILoad()
        {
            this.CheckUiNotification();
            GameController.instance.OnUISceneLoadedEvent -= this.CheckNotificationAfterUILoad;
        }

        /// <summary>
        /// Runs count single-step upgrades. A refused step returns without raising the grade, and
        /// the loop still calls again, so later steps repeat the same checks.
        /// </summary>
        private void TierOnGradeToLevel(int count, bool free)
        {
            for(int i = 0; i < count; i++)
            {
                this.TierGrade(free);
            }
        }

        private void GarageCapacityOnGradeToLevel(int count, bool free)
        {
            for (int i = 0; i < count; i++)
            {
                this.SizeGrade(free);
            }

            // The analytics event reports the capacity level once, after all the steps.
            GAHelper.Instance.DesignEvent("GradeSalonCapacity_id", GameController.ShopCarsController.GarageCapacity.GetLevel().ToString());
        }

        /// <summary>
        /// Upgrades capacity by one grade, using the config entry for the saved grade plus one.
        /// Locked grades show a message box, and unaffordable paid grades open the mini bank. Both
        /// return without a change. A price with a zero count is not spent.
        /// </summary>
        public void SizeGrade(bool free)
        {
            CarsShopData playerData = GameController.UserData.carShop;
            ShopCarsConfig shopCarsConfig = GameController.ConfigManager.ShopCarsConfig;
            OneParamGrade grade = shopCarsConfig.capasityGrades.GetByGradeLevel(playerData.currentCapacityGrade + 1);
            bool isAccess = GameController.GradeController.IsUnlockAll(grade.locks);
            if (!isAccess)
            {
                WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData{ headerKey = "MessageBox_Header_CantGradeShopSize", bodyKey = "MessageBox_Body_CantGradeShopSize"});
                return;  
            }

            if (!free)
            {
                if (!GameController.ResourceController.CanUseResource(grade.gradePrice))
                {
                    GameController.utils.ShowMiniBank(grade.gradePrice, "CarShopCapacityGrade");
                    return;  
                }

                if (grade.gradePrice.count > 0)
                {
                    GameController.ResourceController.UseResource(grade.gradePrice);
                }
            }

            // Extra capacity absorbs overcap slots before the grade rises. For example, with
            // capacity going from 10 to 12 and an overcap of 3, the overcap drops by 2 to 1.
            // DecrementOvercap never goes below 0.
            if (this.OvercapCarPlacesCount > 0)
            {
                int newPlaceCounts = this.GarageCapacity.GetValueByNextLevel();
                int overearmCountDecrement = newPlaceCounts - this.GetPlacesCount();
                this.DecrementOvercap(overearmCountDecrement);
            }

            // GarageCapacity is not updated here. It follows in OnCapacityChangedCallback when
            // carShop raises OnCapacityChanged.
            playerData.currentCapacityGrade++;
            playerData.Invalidate();

            GameController.GradeController.Invalidate();

            // New capacity may create free places, so the shop notification is recomputed.
            this.CheckUiNotification();
        }

        /// <summary>
        /// Same checks and payment as SizeGrade, but with no overcap handling and no notification
        /// update.
        /// </summary>
        public void TierGrade(bool free)
        {
            CarsShopData playerData = GameController.UserData.carShop;
            ShopCarsConfig shopCarsConfig = GameController.ConfigManager.ShopCarsConfig;
            OneParamGrade grade = shopCarsConfig.tierGrades.GetByGradeLevel(playerData.currentTierGrade + 1);

            bool isAccess = GameController.GradeController.IsUnlockAll(grade.locks);
            if (!isAccess)
            {
                WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData { headerKey = "MessageBox_Header_CantGradeShopTier", bodyKey = "MessageBox_Body_CantGradeShopTier" });
                return;
            }

            if (!free)
            {
                if (!GameController.ResourceController.CanUseResource(grade.gradePrice))
                {
                    GameController.utils.ShowMiniBank(grade.gradePrice, "CarShopTierGrade");
                    return;  
                }

                if (grade.gradePrice.count > 0)
                {
                    GameController.ResourceController.UseResource(grade.gradePrice);
                }
            }

            playerData.currentTierGrade++;
            playerData.Invalidate();
        }
         
        private void OnCapacityChangedCallback()
        {            
            // Brings the capacity GradeParam to the saved grade before listeners read the new
            // value.
            this.GarageCapacity.UpdateLevel(this.data.currentCapacityGrade);

            if (this.OnCapacityChanged != null)
            {
                this.OnCapacityChanged();
            }
        }
        
        public void RiseOnBackToNormalPressed()
        {
            if (this.OnBackToNormalPressed != null)
            {
                this.OnBackToNormalPressed();
            }
        }

        /// <summary>
        /// The selection is stored before the event is raised, so handlers that read selectedCarNum
        /// see the new slot.
        /// </summary>
        public void VewCar(int placeID, bool force)
        {
            this.selectedCarNum = placeID;
            if (this.OnCarChanged != null)
            {
                this.OnCarChanged(placeID, force);
            }
        }

        private void OnTierChangedCallback()
        {
            this.tier.UpdateLevel(data.currentTierGrade);
        }
        
        public int GetFreePlacesCount()
        {
            // Goes negative when the inventory lists more cars than the current capacity.
            return this.GarageCapacity.GetValue() - GameController.UserData.inventoryData.cars.Count;
        }

        public int GetPlacesCount()
        {
            return this.GarageCapacity.GetValue();
        }

        public int GetPlacesCountNextLevel()
        {
            return this.GarageCapacity.GetValueByNextLevel();
        }

        public int GetMaxTier()
        {
            return this.tier.GetValue();
        }

        public int GetMaxTierNextLevel()
        {
            return this.tier.GetValueByNextLevel();            
        }

        public void AddCarsFromPackage(int carId)
        {
            // Adds the car with empty customization lists, then tells listeners about the current
            // selection without forcing a redraw.
            GameController.UserData.inventoryData.AddCar(carId, new List<CanCustomizeElement>(), new List<CanCustomizeElement>(), true);
            if (this.OnCarsCountChanged != null)
            {
                this.OnCarsCountChanged(this.selectedCarNum);
            }

            if (this.OnCarChanged != null)
            {
                this.OnCarChanged(this.selectedCarNum, false);
            }

            this.CheckUiNotification();
        }

        /// <summary>
        /// Sells the selected car and pays its price. When overcap slots exist, it tries to shift
        /// the cars after the slot upward; on failure the selection moves back one slot, and one
        /// overcap slot is freed. A video sale multiplies the price and truncates it to an int, so
        /// 100 times 1.5 pays 150. Only a normal sale raises OnSellCarImmediately. The car is
        /// removed only after payment.
        /// </summary>
        public void SellCurrentCar(bool video = false)
        {
            OneReadyCar oldCar = GameController.UserData.inventoryData.GetCarByPlace(this.selectedCarNum);

            // purchasedElements is cleared before GetPrice(true) computes the sale price.
            oldCar.purchasedElements = null;
            UseResource price = oldCar.GetPrice(true);
            if (this.OvercapCarPlacesCount > 0)
            {
                bool success = GameController.UserData.inventoryData.TryMoveCarsUpSlots(this.selectedCarNum);
                if (!success)
                {
                    this.selectedCarNum--;
                }
                this.DecrementOvercap(1);                
            }

            if (video)
            {
                price.count = (int)(price.count * GameController.ConfigManager.GeneralSettings.videoCarMultiplier);
                GAHelper.Instance.DesignEvent("SellVideoCar", oldCar.ID.ToString(), price.count.ToString(), GameController.ManagerController.GetManagerModifier().ToString());
            }
            else
            {
                if (this.OnSellCarImmediately != null)
                {
                    this.OnSellCarImmediately();
                }

                GAHelper.Instance.DesignEvent("SellCar_id", oldCar.ID.ToString(), price.count.ToString(), GameController.ManagerController.GetManagerModifier().ToString());
            }

            GameController.ResourceController.AddResource(price);

            GameController.UserData.inventoryData.SellCar(oldCar);

            if (this.OnCarsCountChanged != null)
            {
                this.OnCarsCountChanged(this.selectedCarNum);
            }

            if (this.OnCarSold != null)
            {
                this.OnCarSold();
            }

            if (this.OnSellCar != null)
            {
                this.OnSellCar();
            }

            this.CheckUiNotification();
			
			// The value sent is one more than GetNextSlot's result. If the sold car sat in slot 4
			// and the next sellable car is in slot 6, listeners receive 7.
			int newSlot = this.GetNextSlot(oldCar.placeNum) + 1;

            if (this.OnSelectNewSlotAfterSell != null)
            {
                this.OnSelectNewSlotAfterSell(newSlot);
            }
        }

        public void CheckUiNotification()
        {
            // The notification is on only when no free place is left. For example, capacity 10
            // with 10 cars turns it on.
            bool isShopHaveFreePlaces = this.GetPlacesCount() > GameController.UserData.inventoryData.cars.Count;
            GameController.UiNotificationManager.SetNotificationToggle("shop", !isShopHaveFreePlaces);
        }
        
        public void ChangeCarPrice(int slotId)
        {
            if (this.OnCarChanged != null)
            {
                this.OnCarChanged(slotId, true);
            }
        }

        public WheelState GetSlotState(int slotId)
        {
            // Occupied slots show as Temporary and empty slots as Normal.
            return GameController.UserData.inventoryData.GetCarByPlace(slotId) == null ? WheelState.Normal : WheelState.Temporary;
        }

        /// <summary>
        /// Hands out the next slot index past capacity and reserves it. With capacity 10 and
        /// overcap 0 it returns 10 and sets overcap to 1, and the next call returns 11.
        /// </summary>
        public int GetOvercapPlaceId()
        {
            int freeOvercapCarsCount = this.OvercapCarPlacesCount;
            this.OvercapCarPlacesCount++;

            return freeOvercapCarsCount + this.GetPlacesCount();
        }

        /// <summary>
        /// Clamps at zero, so an overcap of 3 decreased by 5 becomes 0.
        /// </summary>
        public void DecrementOvercap(int decrement)
        {
            int newOvercap = this.OvercapCarPlacesCount - decrement;
            if (newOvercap <= 0)
            {
                this.OvercapCarPlacesCount = 0;
            }
            else
            {
                this.OvercapCarPlacesCount -= decrement;
            }
        }

        /// <summary>
        /// Lowest slot holding a car with a non-negative ID that is not in a race, or 0 when there
        /// is none.
        /// </summary>
        public int GetFirstSaleSlotID()
        {
            int min = int.MaxValue;
            foreach (OneReadyCar car in GameController.UserData.inventoryData.cars)
            {
                if (car.ID >= 0 && car.isInRace == false)
                {
                    min = Math.Min(min, car.placeNum);
                }
            }

            return min == int.MaxValue ? 0 : min;
        }

        /// <summary>
        /// Finds the nearest qualifying slot above oldSlot. If there is none, it finds the nearest
        /// one below. If neither exists, it returns oldSlot. With qualifying cars in slots 1, 4 and
        /// 6, oldSlot 4 gives 6 and oldSlot 6 gives 4. Qualifying means the same filter as
        /// GetFirstSaleSlotID.
        /// </summary>
        public int GetNextSlot(int oldSlot)
        {
            int maxPlaceNum = GameController.ShopCarsController.GetPlacesCount() + GameController.ShopCarsController.OvercapCarPlacesCount;
            int minVal = maxPlaceNum;
            bool carFinded = false;
            foreach (OneReadyCar car in GameController.UserData.inventoryData.cars)
            {
                if (oldSlot < car.placeNum && car.ID >= 0 && car.isInRace == false)
                {
                    minVal = Math.Min(minVal, car.placeNum);
                    carFinded = true;                    
                }
            }

            if (carFinded)
            {
                return minVal;
            }

            minVal = 0;
            foreach (OneReadyCar car in GameController.UserData.inventoryData.cars)
            {
                if (oldSlot > car.placeNum && car.ID >= 0 && car.isInRace == false)
                {
                    minVal = Math.Max(minVal, car.placeNum);
                    carFinded = true;
                }
            }

            if (carFinded)
            {
                return minVal;
            }

            return oldSlot;
        }
    }
}
