using System;
using System.Collections.Generic;
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Collections;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Configs.PushNotification;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.Push;
using Assets.Scripts.UI.Components.ScrollWheel;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    /// <summary>
    /// Controller for the car craft slots in carCraftData.craftData. Holds three grades (slot
    /// count, percent time cut, available tier) and keeps slotInProgress, the slots polled on each
    /// update until their timer ends.
    /// </summary>
    class CarCraftController
    {
        public event Action<int> OnPlaceRightHudClick; 
        public event Action<int> OnSwitchPlace; 
        public event Action OnTiersChanged;
        public event Action OnSkipCarTimer;
        public event Action OnGradeSize;
        public event Action<int> OnStartCarCraft;
        public event Action<int> OnMoveToGarage;

        public Action OnOpenCarCraftWindow;
        public Action<int> OnEndCraftCar;
        public Action OnCarCraftPlaceUpgrade;
        public Action ApplyCustomization;

        public bool isCheat;

        public CarCraftData data { get; private set; }

        public CarCraftConfig settings { get; private set; }

        private GradeParam size;
        private GradeParamFloat craftTime;
        private GradeParam availableTiers;

        private int currentPlaceID;
        private List<int> slotInProgress; 

        public int CurrentPlaceId
        {
            get { return currentPlaceID; }
            set { currentPlaceID = value; }
        }

        /// <summary>
        /// The grade params must exist before CheckCars and SetReadyCarsNotification, since both
        /// reach Size.GetValue().
        /// </summary>
        public CarCraftController()
        {
            data = GameController.UserData.carCraftData;
            settings = GameController.ConfigManager.CarCraftConfig;
            slotInProgress = new List<int>();

            craftTime = new GradeParamFloat(data.currentTimeGrade, GradeLockType.CarCraftTime, settings.baseTimeModifier,
                settings.timeGrades, ModifierId.CarCraftTimeModifier);
            craftTime.GradeToLevel += CraftTimeOnGradeToLevel;

            size = new GradeParam(data.currentCountGrade, GradeLockType.CarCraftSize, settings.baseCount,
                settings.countGrades, ModifierId.CarCraftSizeModifier);
            size.GradeToLevel += SizeOnGradeToLevel;

            availableTiers = new GradeParam(data.currentAvailableTierGrade, GradeLockType.CarCraftAvailableTier, settings.baseAvailableTier,
                settings.availableTiersGrades, ModifierId.CarCraftAvailableTierModifier);
            availableTiers.GradeToLevel += AvailableTiersOnGradeToLevel;

            CheckCars();
            
            SetReadyCarsNotification();

            // From here on, CheckTime runs on every GameController UpdateAction.
            GameController.instance.UpdateAction += CheckTime;

            GameController.UserData.OnReloadUserData += UserDataOnOnReloadUserData;
        }

        /// <summary>
        /// Data is replaced wholesale on reload. slotInProgress is cleared first because CheckCars
        /// adds slots without checking for duplicates.
        /// </summary>
        void UserDataOnOnReloadUserData()
        {
            data = GameController.UserData.carCraftData;

            size.UpdateLevel(data.currentCountGrade);
            craftTime.UpdateLevel(data.currentTimeGrade);
            availableTiers.UpdateLevel(data.currentAvailableTierGrade);

            slotInProgress.Clear();
            
            CheckCars();

            SetReadyCarsNotification();
        }

        /// <summary>
        /// carID -1 marks an empty slot. Only a car's first unlock counts: when the new open-car
        /// count equals an unclaimed award target, an analytics event is sent. No award is granted
        /// here.
        /// </summary>
        public void MarkCarToCollection(int carID)
        {
            if (carID == -1) return;
            if (!GameController.UserData.collections.ExistCar(carID))
            {
                GameController.UserData.collections.AddCar(carID);
                int n = GameController.UserData.collections.OpenCarCount();



                List<AwardItem> awards = GameController.ConfigManager.CollectionsConfig.awards;
                for (int i = 0; i < awards.Count; i++)
                {
                    if (awards[i].target == n && !GameController.UserData.collections.CheckGetAward(awards[i].id))
                    {
                        GAHelper.Instance.DesignEvent(Constants.GameAnalytics.GAEvents.Collectionreward_received, awards[i].id.ToString());
                    }
                }
            }
        }

        private void CheckTime()
        {
            // Iterates backwards because ApplyCompleteCarCraft removes the slot from
            // slotInProgress; a forward loop would skip the next entry.
            for (var i = slotInProgress.Count - 1; i >= 0; i--)
            {
                var slot = slotInProgress[i];
                if (data.craftData[slot].targetCraftTime <= GameController.CurrentUnixTime && data.craftData[slot].carID != -1)
                {
                    ApplyCompleteCarCraft(slot);
                }
            }
        }


        /// <summary>
        /// count is a number of single grade steps; analytics records the level reached after all
        /// of them.
        /// </summary>
        void CraftTimeOnGradeToLevel(int count, bool free)
        { 
            for (int i = 0; i < count; i++)
            {
                GradeTimes(free);
            }

            GAHelper.Instance.DesignEvent(new string[] {"CarCraftTimeUpgrade_id", "GradeLocationWindow", CraftTime.GetLevel().ToString()});
        }

        void AvailableTiersOnGradeToLevel(int count, bool free)
        {
            for (int i = 0; i < count; i++)
            {
                GradeAvailableTier(free);
            }

            GAHelper.Instance.DesignEvent(new string[] {"CarCraftClassUpgrade_id", "GradeLocationWindow", AvailableTiers.GetLevel().ToString()});
        }

        void SizeOnGradeToLevel(int count, bool free)
        {
            for (int i = 0; i < count; i++)
            {
                GradeCount(free);
            }

            GAHelper.Instance.DesignEvent(new string[] {"CarCraftCapacityUpgrade_id", "GradeLocationWindow", Size.GetLevel().ToString()});
        }

        public void RightHudPlaceClicked(int id)
        {
            OnPlaceRightHudClick.SafeInvoke(id);
            currentPlaceID = id;
        }


        public void SwitchToSlot(int slotId)
        {
            OnSwitchPlace.SafeInvoke(slotId);
        }

        /// <summary>
        /// Counts empty entries plus capacity not yet backed by entries. E.g. capacity 4 with 3
        /// entries, one of them empty, gives 1 + (4 - 3) = 2.
        /// </summary>
        public int GetFreePlacesCount()
        {
            var result = 0;
            for (int i = 0; i < data.craftData.Count; i++)
            {
                if (data.craftData[i].carID < 0) result++;
            }

            result += GetPlacesCount() - data.craftData.Count;

            return result;
        }

        /// <summary>
        /// Indices at or past craftData.Count count as free even though craftData has no entry
        /// there. Returns -1 when every slot up to capacity is taken.
        /// </summary>
        public int GetFirstFreeSlot()
        {
            for (int i = 0; i < size.GetValue(); i++)
            {
                if (i > data.craftData.Count - 1)
                {
                    return i;
                }
                else if (data.craftData[i].carID < 0)
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetPlacesCount()
        {
            return size.GetValue();
        }

        public GradeParam Size
        {
            get { return size; }
        }

        public GradeParamFloat CraftTime
        {
            get { return craftTime; }
        }

        public GradeParam AvailableTiers
        {
            get { return availableTiers; }
        }

        /// <summary>
        /// With slotID below 0, the first empty existing entry is used. If none exists, slotID
        /// stays -1 and indexing craftData throws, so a free entry must exist. The craft price is
        /// charged with no affordability check.
        /// </summary>
        public bool StartCraft(OneCar targetCar, int slotID = -1, bool fireNotification = false)
        {
            if (slotID < 0)
            {
                for (int i = 0; (i < data.craftData.Count) && (slotID < 0); i++)
                {
                    if (data.craftData[i].carID < 0)
                    {
                        slotID = i;
                    }
                }
            }

            var targetTime = GetCarCraftTime(targetCar);
            if (targetCar.craftPrice != null)
            {
                GameController.ResourceController.UseResource(targetCar.craftPrice);
            }
            var craft = data.craftData[slotID];
            craft.isInCraft = true;
            craft.carID = targetCar.ID;
            craft.applyedElemets = new List<CanCustomizeElement>();
            craft.isCompleteCraft = false;
            // E.g. now 1000 and a 300 s craft give targetCraftTime 1300 and length 300.
            craft.targetCraftTime = GameController.CurrentUnixTime + targetTime;
            craft.length = targetTime;
            craft.fireNotification = fireNotification;

            data.Invalidate();

            GameController.CarBuilder.PreloadCarResource(GameController.ConfigManager.CarCraftConfig.GetCarByID(craft.carID));

            // The guard keeps a reused slot from being tracked twice.
            if (!(slotInProgress.Contains(slotID)))
            {
                slotInProgress.Add(slotID);
            }

            OnStartCarCraft.SafeInvoke(slotID);
            return true;
        }

        public OneCarCraftData GetCraftCar(int slotId)
        {
            if (slotId < data.craftData.Count)
                return data.craftData[slotId];
            return null;
        }

        public int GetCarCraftTime(OneCar targetCar)
        {
            return GetCarCraftTime(targetCar.tier);
        }

        /// <summary>
        /// craftTime is a percent cut, floored: 600 s with 12.5 gives floor(600 - 75) = 525.
        /// </summary>
        public int GetCarCraftTime(int tier)
        {
            CarCraftParams cc = GameController.ConfigManager.CarCraftConfig.GetCarCraftParams(tier);

            int t = Mathf.FloorToInt(cc.time - cc.time * craftTime.GetValueFloat() / 100f);

            return t;
        }

        /// <summary>
        /// Same formula as GetCarCraftTime, with params read through settings.
        /// </summary>
        public int GetCraftTime(int tierId)
        {
            var cc = settings.GetCarCraftParams(tierId);
            int t = Mathf.FloorToInt(cc.time - cc.time*craftTime.GetValueFloat()/100f);
            return t;
        }

        /// <summary>
        /// Returns -1 and leaves the slot untouched when the showroom has no free place; the
        /// message box offers a location upgrade or a move to the shop. Otherwise it frees the slot
        /// and returns the value from AddCar.
        /// </summary>
        public int GetCarFromSlot(int slotId)
        {
            if (GameController.ShopCarsController.GetFreePlacesCount() <= 0)
            {
                WindowManager.Open(WindowId.MessageBox,
                    new MessageBoxWindowData()
                    {
                        headerKey = "MessageBox_Header_NoPlaceInSalon",
                        bodyKey = "NO_EMPTY_PLACES_IN_SALON",                       
                        customIconName = "NeedGradeShop_icon",
                        needOKButton = true,
                        OnOKClick = OnOkButtonClick,
                        textOK = "MessageBox_OK_NoPlaceInSalon",
                        needOK2Button = true,
                        OnOK2Click = OnOk2ButtonClick,
                        textOK2 = "MessageBox_OK2_NoPlaceInSalon"
                    }
                );
                return -1;
            }
            var craft = GameController.UserData.carCraftData.craftData[slotId];
            var carInstance = GameController.UserData.inventoryData.AddCar(craft.carID, craft.applyedElemets, craft.purchasedElements, false);
            GAHelper.Instance.DesignEvent("CarMovedShowroom_id", craft.carID.ToString());
            craft.ReleaseSlot();
            GameController.UserData.carCraftData.Invalidate();
            SetReadyCarsNotification();
            GameController.TutorialController.OnCarInShop();

            OnMoveToGarage.SafeInvoke(slotId);
            GameController.RateController.ShowRate();
            GameController.QuestController.CheckQuest(QuestTrigger.Car);
            return carInstance;
        }

        private void OnOkButtonClick()
        {
            WindowManager.Open(WindowId.UpgradeLocation, null);
        }
        private void OnOk2ButtonClick()
        {
            WindowManager.Instance.CloseTopWindow();
            WindowManager.Instance.ClearStack();
            GameController.ViewPathController.StartMovement(CameraController.ViewPathType.Shop1);
        }

        /// <summary>
        /// Out of range or carID -1 is Empty; an occupied slot is Full only once isCompleteCraft is
        /// set.
        /// </summary>
        public WheelState GetSlotState(int slotId)
        {
            if (slotId < data.craftData.Count)
            {
                var craft = data.craftData[slotId];
                if (craft != null && craft.carID != -1)
                {
                    if (craft.isCompleteCraft)
                    {
                        return WheelState.Full;
                    }
                    return WheelState.Progress;
                }
            }
            return WheelState.Empty;
        }

        public enum SkipReason { Free, Pay, Video}

        /// <summary>
        /// amount is the remaining seconds and selects the skip price from skipData[tier - 1], so
        /// tiers start at 1. When price ranges overlap, the last matching entry wins.
        /// </summary>
        public bool TryToSkip(int currentSlot, SkipReason skipReason)
        {
            var craft = data.craftData[currentSlot];

            if (craft.carID < 0)
            {
                Debug.LogError("skip car from empty slot");
                return false;
            }

            int amount = craft.targetCraftTime - GameController.CurrentUnixTime;
            // Used only in the error log; e.g. 150 s left of 600 gives 0.75.
            float percent = 1 - amount/(float)craft.length;
            int tier = GameController.ConfigManager.CarCraftConfig.GetCarByID(craft.carID).tier;
            List<OneCraftSkip> m = settings.skipData[tier - 1];
            OneCraftSkip cost = null;
            for (int i = 0; i < m.Count; i++)
            {
                if (m[i].minTime <= amount && m[i].maxTime >= amount)
                {
                    cost = m[i];
                }
            }

            if (cost == null)
            {
                Debug.LogErrorFormat("Cannot find skip price for {0} persentage {1} tier", percent, tier);
                return false;
            }

            if (skipReason == SkipReason.Pay)
            {
                // A paid skip becomes free while the free skip activity is available.
                bool isFreeSkip = GameController.FreeActivitiesController.IsFree(FreeActivityType.SkipCraftTimer);
                if (isFreeSkip)
                {
                    skipReason = SkipReason.Free;
                }
            }

            var price = new UseResource()
            {
                count = skipReason == SkipReason.Free ? 0 : cost.Price.count,
                type = cost.Price.type
            };

            // Free and Video skips proceed without an affordability check; a Free skip also
            // carries a zero price.
            if (GameController.ResourceController.CanUseResource(price) || skipReason != SkipReason.Pay)
            {
                if (skipReason == SkipReason.Pay)
                {
                    GameController.ResourceController.UseResource(price);
                    GAHelper.Instance.DesignEvent("BucksSpent", "TimerSkip", price.count.ToString());
                    GAHelper.Instance.DesignEvent("carCraftTimerSkip", tier.ToString(), "Bucks", price.count.ToString());
                }
                if (skipReason == SkipReason.Video)
                {
                    // Logs the remaining share; 150 s left of 600 gives 25.
                    float percentINt = (craft.targetCraftTime - GameController.CurrentUnixTime)/(float) craft.length*100;
                    GAHelper.Instance.DesignEvent("carCraftTimerSkip", tier.ToString(), "Video", Mathf.FloorToInt(percentINt).ToString());
                }
                if (skipReason == SkipReason.Free)
                {
                    GameController.FreeActivitiesController.UseForFree(FreeActivityType.SkipCraftTimer);
                    GAHelper.Instance.DesignEvent("carCraftTimerSkip", tier.ToString(), "Free");
                }

                // A target one second in the past makes the craft overdue, so EndCraftCar applies
                // completion and stops tracking the slot.
                craft.targetCraftTime = GameController.CurrentUnixTime - 1;
                GameController.UserData.carCraftData.Invalidate();
                GameController.CarCraftController.EndCraftCar(currentSlot);

                OnSkipCarTimer.SafeInvoke();
                OnEndCraftCar.SafeInvoke(currentSlot);
                return true;
            }

            GameController.utils.ShowMiniBank(price, "SkipCarCraft", false, null);
            return false;
        }

        /// <summary>
        /// Sets isCompleteCraft at once even if time remains. E.g. 500 s left with amount 300
        /// leaves 200 s, and 200 s left with 300 ends now. The slot stays in slotInProgress, so
        /// CheckTime still runs ApplyCompleteCarCraft once the new target passes.
        /// </summary>
        public void TryToSkipAmountOfTime(int currentSlot, int amount)
        {
            var craft = data.craftData[currentSlot];
            craft.isSkipTimeByVideo = true;
            int timeRemain = craft.targetCraftTime - GameController.CurrentUnixTime;
            craft.targetCraftTime = timeRemain > amount ? craft.targetCraftTime - amount : GameController.CurrentUnixTime;;
            craft.isCompleteCraft = true;

            OnSkipCarTimer.SafeInvoke();

            MarkCarToCollection(craft.carID);
        }

        /// <summary>
        /// Uses the price of the next level, and free skips the charge. If the price is
        /// unaffordable, opens the mini bank and leaves the level unchanged.
        /// </summary>
        public void GradeTimes(bool free)
        {
            OneGrade nextGrade = settings.timeGrades.GetByGradeLevel(data.currentTimeGrade + 1);

            if (!free)
            {
                if (!GameController.ResourceController.CanUseResource(nextGrade.gradePrice))
                {
                    GameController.utils.ShowMiniBank(nextGrade.gradePrice, "CarCraftTimeGrade");
                    return;
                }
                GameController.ResourceController.UseResource(nextGrade.gradePrice);
            }

            data.currentTimeGrade++;
            
            craftTime.UpdateLevel(data.currentTimeGrade);
            data.Invalidate();
        }

        public void GradeCount(bool free)
        {
            OneGrade nextGrade = settings.countGrades.GetByGradeLevel(data.currentCountGrade + 1);

            if (!free)
            {
                if (!GameController.ResourceController.CanUseResource(nextGrade.gradePrice))
                {
                    GameController.utils.ShowMiniBank(nextGrade.gradePrice, "CarCraftCapacityGrade");
                    return;
                }
                GameController.ResourceController.UseResource(nextGrade.gradePrice);
            }

            data.currentCountGrade++;

            size.UpdateLevel(data.currentCountGrade);
            // GradeUpCount runs after the level rises. SetReadyCarsNotification follows because
            // its toggle compares against Size.
            data.GradeUpCount();
            data.Invalidate();

            OnGradeSize.SafeInvoke();
            SetReadyCarsNotification();
        }

        public int GetAvailableTier()
        {
            return availableTiers.GetValue();
        }

        public void GradeAvailableTier(bool free)
        {
            OneGrade nextGrade = settings.availableTiersGrades.GetByGradeLevel(data.currentAvailableTierGrade + 1);
            if (!free)
            {
                if (!GameController.ResourceController.CanUseResource(nextGrade.gradePrice))
                {
                    GameController.utils.ShowMiniBank(nextGrade.gradePrice, "CarCraftTierGrade");
                    return;
                }
                GameController.ResourceController.UseResource(nextGrade.gradePrice);
            }

            data.currentAvailableTierGrade++;

            availableTiers.UpdateLevel(data.currentAvailableTierGrade);
            data.Invalidate();

            OnTiersChanged.SafeInvoke();
        }

        public float GetTimeModifier()
        {
            return craftTime.GetValueFloat();
        }

        /// <summary>
        /// A slot beyond craftData counts as free.
        /// </summary>
        public bool IsSlotFree(int slotId)
        {
            var craft = GetCraftCar(slotId);
            return craft == null || craft.carID == -1;
        }

        /// <summary>
        /// Applies completion only if it has not happened yet, then always drops the slot from
        /// tracking.
        /// </summary>
        public void EndCraftCar(int currentSlot)
        {
            if (!IsCompleteCraftCar(currentSlot) && data.craftData[currentSlot].carID != -1)
            {
                ApplyCompleteCarCraft(currentSlot);
            }
            if (slotInProgress.Contains(currentSlot))
            {
                slotInProgress.Remove(currentSlot);
            }
            SetReadyCarsNotification();
        }

        /// <summary>
        /// Counts slots that are both complete and in craft. The toggle turns on once ready cars
        /// reach capacity, e.g. 3 of 3.
        /// </summary>
        public void SetReadyCarsNotification()
        {   
            int readyCount = 0;
            for (int i = 0; i < data.craftData.Count; i++)
            {
                if (data.craftData[i].isCompleteCraft && data.craftData[i].isInCraft)
                {
                    readyCount++;
                }
            }

            GameController.UiNotificationManager.SetNotificationValue("cars", readyCount);
            GameController.UiNotificationManager.SetNotificationToggle("cars", (Size.GetValue() <= readyCount));
            
        }

        /// <summary>
        /// Overdue occupied slots complete now. Every other incomplete slot, empty ones included,
        /// is tracked; CheckTime skips the empty ones by their carID.
        /// </summary>
        void CheckCars()
        {
            for (int i = 0; i < data.craftData.Count; i++)
            {
                if (data.craftData[i].targetCraftTime <= GameController.CurrentUnixTime && !IsCompleteCraftCar(i) && data.craftData[i].carID != -1)
                {
                    ApplyCompleteCarCraft(i);
                }
                else if (!IsCompleteCraftCar(i))
                {
                    slotInProgress.Add(i);
                    continue;
                }
            }
        }

        public bool IsCompleteCraftCar(int slotId)
        {
            return data.craftData[slotId].isCompleteCraft;
        }
        
        /// <summary>
        /// Each completion also raises purchaseData.activeData.count by one.
        /// </summary>
        void ApplyCompleteCarCraft(int slotId)
        {
            data.craftData[slotId].isCompleteCraft = true;
            data.Invalidate();
            GameController.UserData.purchaseData.activeData.count++;
            GameController.UserData.purchaseData.Invalidate();

            var craft = data.craftData[slotId];
            MarkCarToCollection(craft.carID);

            if (slotInProgress.Contains(slotId))
            {
                slotInProgress.Remove(slotId);
            }

            SetReadyCarsNotification();

            if (GameController.QuestController != null)
                GameController.QuestController.CheckQuest(QuestTrigger.Car);

        }

        /// <summary>
        /// Groups pending crafts flagged for notification by tier and sends one push per tier, with
        /// the car count and the latest end time. E.g. two tier-2 cars ending in 100 s and 400 s
        /// give one push with count 2 and addSeconds 400.
        /// </summary>
        public void FireNotifications()
        {
            Dictionary<int, TmpCarPushData> groupNotifications  = new Dictionary<int, TmpCarPushData>();

            for(int i = 0; i < data.craftData.Count; i++)
            {
                var craft = data.craftData[i];
                if(craft.carID != -1 && craft.fireNotification && craft.targetCraftTime - GameController.CurrentUnixTime > 0)
                {
                    OneCar tarCar = GameController.ConfigManager.CarCraftConfig.GetCarByID(craft.carID);
                    if(!groupNotifications.ContainsKey(tarCar.tier))
                    {
                        groupNotifications[tarCar.tier] = new TmpCarPushData
                        {
                            count = 1,
                            targetTime = craft.targetCraftTime
                        };
                    }
                    else
                    {
                        groupNotifications[tarCar.tier].count++;
                        if(craft.targetCraftTime > groupNotifications[tarCar.tier].targetTime)
                        {
                            groupNotifications[tarCar.tier].targetTime = craft.targetCraftTime;
                        }
                    }
                }
            }

            foreach(var curGrIter in groupNotifications)
            {
                GameController.PushManager.FireNotification(new CarCraftPushData
                {
                    addSeconds = curGrIter.Value.targetTime - GameController.CurrentUnixTime,
                    tier = curGrIter.Key,
                    count = curGrIter.Value.count,
                    type = NotificationType.CraftCar
                });
            }
        }

        public string GetCarNameFromCapture()
        {
            // Only slot 0 is inspected.
            if (data.craftData[0].carID != -1)
            {
                var car = GameController.ConfigManager.CarCraftConfig.GetCarByID(data.craftData[0].carID);
                return string.Format("car_tier{0}_id{1}", car.tier, car.ID);
            }
            return null;
        }

        /// <summary>
        /// Counts completed, occupied slots whose car matches the template.
        /// </summary>
        public int GetReadyForSellCarsCount(CarCraftTemplateData carData)
        {
            int count = 0;
            foreach (var curItem in data.craftData)
            {
                if (curItem == null)
                {
                    continue;
                }
                if (curItem.carID == -1)
                {
                    continue;
                }
                if (!curItem.isCompleteCraft)
                {
                    continue;
                }
                var car = settings.GetCarByID(curItem.carID);
                if (carData.CheckCar(car))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Overcap is first reduced by the full count. Matching completed slots are then released
        /// until count is reached, and the return is how many could not be removed, 0 when all
        /// were. With count 0 or less the early return is never hit and every matching slot is
        /// released.
        /// </summary>
        public int RemoveCarsFromInventory(CarCraftTemplateData carData, int count)
        {
            int toRemoveNum = count;
            if (GameController.ShopCarsController.OvercapCarPlacesCount > 0)
            {
                GameController.ShopCarsController.DecrementOvercap(toRemoveNum);
            }

            for (int i = 0; i < data.craftData.Count; i++)
            {
                var curItem = data.craftData[i];
                if (curItem == null)
                {
                    continue;
                }
                if (!curItem.isCompleteCraft)
                {
                    continue;
                }
                if (curItem.carID < 0)
                {
                    continue;
                }
                var car = settings.GetCarByID(curItem.carID);
                if (carData.CheckCar(car))
                {
                    curItem.ReleaseSlot();
                    GameController.UserData.carCraftData.Invalidate();
                    SetReadyCarsNotification();
                    toRemoveNum--;
                    if (toRemoveNum == 0)
                    {
                        data.Invalidate();
                        SetReadyCarsNotification();
                        GameController.QuestController.CheckQuest(QuestTrigger.Car);
                        return toRemoveNum;
                    }
                }
            }
            SetReadyCarsNotification();
            GameController.QuestController.CheckQuest(QuestTrigger.Car);
            return toRemoveNum;
        }
    }
}
