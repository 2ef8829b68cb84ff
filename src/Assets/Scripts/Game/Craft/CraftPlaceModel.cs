/*
 * Runs one craft place for a single resource type. It loads or creates the saved place record,
 * builds four grade parameters (size, tier, time and price) from config and the setting, and
 * carries out each one-level upgrade. CheckState reads the saved process items of this type and
 * splits them into finished and running ones. From that it shows or refreshes a bubble listing the
 * finished items and switches the view's animation and sound. Nothing is checked until SetView has
 * attached a view, and ResetView detaches it again.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.UI.BubbleManager;

namespace Assets.Scripts.Game.Craft
{
    public class CraftPlaceModel
    {
        /// <summary>
        /// Null until SetView and after ResetView; while null, CheckState returns at once.
        /// </summary>
        private CraftPlaceView view;

        private CustomResourceType type;

        private GradeParam gradableSize;

        private GradeParam gradableTier;

        private GradeParam gradeTime;

        private GradeParam gradePrice;

        private OnePlaceConfig config;

        private OnePlaceData data;

        private List<ProcessItem> processItems;

        /// <summary>
        /// Handle of the shown completion bubble; -1 means no bubble is open.
        /// </summary>
        private int bubbleHash = -1;

        private bool isShowBubble;

        /// <summary>
        /// Finished-item count from the previous CheckState, so the bubble is only given new data
        /// when that count changes.
        /// </summary>
        private int oldCount;

        /// <summary>
        /// Finished items from the previous CheckState; comparing counts against it detects new
        /// completions.
        /// </summary>
        private List<ProcessItem> completeListDetails;

        /// <summary>
        /// SetViewState plays a sound only when the state differs from this one.
        /// </summary>
        private CraftState lastState;

        public CraftPlaceModel(CraftPlaceSetting setting)
        {
            type = setting.Type;
            isShowBubble = false;
            data = GameController.UserData.craftData.GetData(type);
            // With no saved record for this type, a new one is stored and read back from
            // craftData, then Invalidate is called, as the upgrades do after a level change.
            if (data == null)
            {
                data = new OnePlaceData();
                data.type = type;
                GameController.UserData.craftData.SetItemData(data);
                data = GameController.UserData.craftData.GetData(type);
                GameController.UserData.craftData.Invalidate();
            }
            config = GameController.ConfigManager.CraftPlaceConfig.GetConfig(type);
            // Each GradeParam gets the saved level, the lock type and modifier from the setting,
            // and a base value and grade table from config. Its GradeToLevel event is routed to
            // the matching upgrade method.
            gradableSize = new GradeParam(data.sizeGradeLevel, setting.LockSize, config.baseSize, config.sizeGrades, setting.SizeModifier);
            gradableSize.GradeToLevel += GradableSizeOnGradeToLevel;
            gradableTier = new GradeParam(data.tierGradeLevel, setting.LockTier, config.startTearLevel, config.tierGrades, setting.TierModifier);
            gradableTier.GradeToLevel += GradableTierOnGradeToLevel;
            gradeTime = new GradeParam(data.timeGradeLevel, setting.LockTime, config.modifyTime, config.timeGrades, setting.TimeModifier);
            gradeTime.GradeToLevel += GradeTimeOnGradeToLevel;
            gradePrice = new GradeParam(data.priceGradeLevel, setting.LockPrice, config.modifyPrice, config.priceGrades, setting.PriceModifier);
            gradePrice.GradeToLevel += GradePriceOnGradeToLevel;
            completeListDetails = new List<ProcessItem>();
        }

        /// <summary>
        /// toLevel is a number of steps, not a target level. For example, toLevel 3 makes three
        /// PriceUpgrade calls, and each call checks the max grade and locks for its own next grade.
        /// </summary>
        private void GradePriceOnGradeToLevel(int toLevel, bool free)
        {
            for (int i = 0; i < toLevel; i++)
            {
                PriceUpgrade(free);
            }
        }

        /// <summary>
        /// Same step loop as the price handler, using TimeUpgrade.
        /// </summary>
        private void GradeTimeOnGradeToLevel(int toLevel, bool free)
        {
            for (int i = 0; i < toLevel; i++)
            {
                TimeUpgrade(free);
            }
        }

        /// <summary>
        /// Same step loop, using TearUpgrade for the tier parameter.
        /// </summary>
        private void GradableTierOnGradeToLevel(int toLevel, bool free)
        {
            for (int i = 0; i < toLevel; i++)
            {
                TearUpgrade(free);
            }
        }

        /// <summary>
        /// Same step loop, using SizeUpgrade.
        /// </summary>
        private void GradableSizeOnGradeToLevel(int toLevel, bool free)
        {
            for (int i = 0; i < toLevel; i++)
            {
                SizeUpgrade(free);
            }
        }
        
        public OnePlaceData Data { get { return data; } }

        public OnePlaceConfig Config { get { return config; } }

        public GradeParam GradableSize { get { return gradableSize; } }

        public GradeParam GradableTier { get { return gradableTier; } }

        public GradeParam GradeTime { get { return gradeTime; } }

        public GradeParam GradePrice { get { return gradePrice; } }

        /// <summary>
        /// AddTapAction replaces any earlier callback, so a tap on the new view opens the detail
        /// window. A bubble that is already open is moved onto the new view's bubble point.
        /// </summary>
        public void SetView(CraftPlaceView view)
        {
            this.view = view;
            this.view.AddTapAction(() => { OnTapView(); });
            if (bubbleHash != -1)
            {
                BubbleManager._instance.UpdateBubleTarget(bubbleHash, view.BubblePoint);
            }
        }

        /// <summary>
        /// Sends an analytics design event for the three known types only. OnOpenCraftDetailWindow
        /// is raised for every type.
        /// </summary>
        private void OnTapView()
        {
            switch (type)
            {
                case CustomResourceType.Body:
                    Assets.Scripts.GameAnalytics.GAHelper.Instance.DesignEvent("CraftBodyPopupOpened", "machine");
                    break;
                case CustomResourceType.Chassis:
                    Assets.Scripts.GameAnalytics.GAHelper.Instance.DesignEvent("CraftChassisPopupOpened", "machine");
                    break;
                case CustomResourceType.Engine:
                    Assets.Scripts.GameAnalytics.GAHelper.Instance.DesignEvent("CraftEnginePopupOpened", "machine");
                    break;
            }

            GameController.CraftPlaceController.OnOpenCraftDetailWindow.SafeInvoke(type);
        }

        public void OnClickCraftStorageButton()
        {
            OnTapView();
        }
        

        /// <summary>
        /// view.SetState runs on every call, but the sound runs only on a state change. The sound
        /// id is the type's idle event plus 0 for Ready, 1 for Complete or 2 for Progress. So Body
        /// with Complete plays bodyCraftIdle + 1, and the SoundEvent entries must keep that order
        /// after each idle entry. Any other type throws, after lastState has already been updated.
        /// </summary>
        private void SetViewState(CraftState state)
        {
            view.SetState(state);
            if (lastState == state)
            {
                return;
            }
            lastState = state;

            
            int typeOffset;
            switch (type)
            {
                case CustomResourceType.Engine:
                    typeOffset = (int)SoundEvent.engineCraftIdle;
                    break;
                case CustomResourceType.Body:
                    typeOffset = (int)SoundEvent.bodyCraftIdle;
                    break;
                case CustomResourceType.Chassis:
                    typeOffset = (int)SoundEvent.chassiCraftIdle;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            SoundEvent soundID;
            switch (state)
            {
                    case CraftState.Ready:
                    soundID = (SoundEvent)typeOffset;
                    break;
                    case CraftState.Complete:
                    soundID = (SoundEvent)typeOffset+1;
                    break;
                    case CraftState.Progress:
                    soundID = (SoundEvent)typeOffset + 2;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
            
            SoundsController.instance.PlaySound(soundID);
        }

        /// <summary>
        /// Priority is: any finished item gives Complete. Otherwise, if a bubble was open, it is
        /// closed and the state becomes Ready. Otherwise, running items give Progress, and no items
        /// give Ready.
        /// </summary>
        public void CheckState()
        {
            if (view == null)
            {
                return;
            }
            processItems = GameController.UserData.craftData.GetProcessWithType(type);
            int inCraft = 0;
            int complete = 0;
            List<ProcessItem> complList = new List<ProcessItem>();
            for (int i = 0; i < processItems.Count; i++)
            {
                // An item counts as finished once the current Unix time reaches its endTime. With
                // endTime 1000, a time of 1000 already counts.
                if (GameController.CurrentUnixTime >= processItems[i].endTime)
                {
                    complete++;
                    complList.Add(processItems[i]);
                    continue;
                }
                inCraft++;
            }
            // Any change in the finished count refreshes the notification parameters, but only a
            // rise raises OnEndCraftDetail.
            if (completeListDetails.Count != complList.Count)
            {
                GameController.CraftPlaceController.SetNotificationDetailsParams();
                if (completeListDetails.Count < complList.Count)
                {
                    GameController.CraftPlaceController.OnEndCraftDetail.SafeInvoke(Type);
                }
            }
            // The first call that sees finished items opens the bubble and stores its handle.
            // Later calls only refresh the open bubble's list, and only when the count moved since
            // the last call.
            if (!isShowBubble && complList.Count > 0)
            {

                bubbleHash = BubbleManager._instance.ShowBubble(BubbleId.CraftBubble, view.BubblePoint,
                    new CraftBubbleData(complList));
                isShowBubble = true;
            }
            else
            {
                Bubble bubble = BubbleManager._instance.GetBubbleWithHash(bubbleHash);
                if (bubble != null)
                {
                    if (oldCount != complList.Count)
                    {
                        CraftBubble cBubble = bubble as CraftBubble;
                        cBubble.UpdateData(complList);
                    }
                }
            }
            oldCount = complList.Count;
            completeListDetails = complList;
            if (complete > 0)
            {
                SetViewState(CraftState.Complete);
                return;
            }
            // Reached when nothing is finished but a bubble was open. The state is set to Ready
            // even if items are still running. The next call finds bubbleHash at -1 and moves to
            // Progress.
            if (bubbleHash != -1)
            {
                BubbleManager._instance.CloseOutSide(bubbleHash);
                bubbleHash = -1;
                isShowBubble = false;
                SetViewState(CraftState.Ready);
                return;
            }
            if (inCraft > 0)
            {
                SetViewState(CraftState.Progress);
                return;
            }
            SetViewState(CraftState.Ready);
        }

        /// <summary>
        /// Works only when the level is below the table's max and all locks of the next grade are
        /// unlocked; otherwise it logs an error. A free upgrade skips payment. A paid one spends
        /// the price if affordable, or else opens the mini bank tagged with the enum name, such as
        /// "Engine_SizeUpgrade". Unlike the other three upgrades, it also refreshes the
        /// notification parameters.
        /// </summary>
        public void SizeUpgrade(bool free)
        {
            if (data.sizeGradeLevel < config.sizeGrades.GetMaxGrade() &&
                GameController.GradeController.IsUnlockAll(config.sizeGrades.GetByGradeLevel(data.sizeGradeLevel + 1).locks))
            {
                // The price comes from the next grade: at level 2, grade 3's price is charged.
                UserResources.UseResource price = config.sizeGrades.GetByGradeLevel(data.sizeGradeLevel + 1).gradePrice;
                if (free)
                {
                    data.sizeGradeLevel++;
                    GameController.UserData.craftData.Invalidate();
                    gradableSize.UpdateLevel(data.sizeGradeLevel);
                    GameController.CraftPlaceController.SetNotificationDetailsParams();
                    return;
                }
                if (GameController.ResourceController.CanUseResource(price))
                {
                    GameController.ResourceController.UseResource(price);
                    data.sizeGradeLevel++;
                    GameController.UserData.craftData.Invalidate();
                    gradableSize.UpdateLevel(data.sizeGradeLevel);
                    GameController.CraftPlaceController.SetNotificationDetailsParams();
                } else
                {
                    GameController.utils.ShowMiniBank(price, type.ToString("g") + "_SizeUpgrade");
                }
            } else
            {
                UnityEngine.Debug.LogError("level or lock do not match");
            }
        }

        /// <summary>
        /// Same checks and payment flow as SizeUpgrade, applied to the tier level and gradableTier,
        /// without the notification refresh.
        /// </summary>
        public void TearUpgrade(bool free)
        {
            if (data.tierGradeLevel < config.tierGrades.GetMaxGrade() &&
                GameController.GradeController.IsUnlockAll(config.tierGrades.GetByGradeLevel(data.tierGradeLevel + 1).locks))
            {
                UserResources.UseResource price = config.tierGrades.GetByGradeLevel(data.tierGradeLevel + 1).gradePrice;
                
                if (free)
                {
                    data.tierGradeLevel++;
                    GameController.UserData.craftData.Invalidate();
                    gradableTier.UpdateLevel(data.tierGradeLevel);
                    return;
                }
                if (GameController.ResourceController.CanUseResource(price))
                {
                    GameController.ResourceController.UseResource(price);
           
                    data.tierGradeLevel++;
                    GameController.UserData.craftData.Invalidate();
                    gradableTier.UpdateLevel(data.tierGradeLevel);

                }
                else
                {
                    GameController.utils.ShowMiniBank(price, type.ToString("g") + "_TierUpgrade");
                }
            }
            else
            {
                UnityEngine.Debug.LogError("level or lock do not match");
            }
        }

        /// <summary>
        /// Same rules as the other upgrades, with the branches ordered paid first and free last.
        /// Each branch raises priceGradeLevel by one and pushes it to gradePrice.
        /// </summary>
        public void PriceUpgrade(bool free)
        {
            if (data.priceGradeLevel < config.priceGrades.GetMaxGrade() &&
                GameController.GradeController.IsUnlockAll(config.priceGrades.GetByGradeLevel(data.priceGradeLevel + 1).locks))
            {
                UserResources.UseResource price = config.priceGrades.GetByGradeLevel(data.priceGradeLevel + 1).gradePrice;

                if (!free)
                {
                    if (GameController.ResourceController.CanUseResource(price))
                    {
                        GameController.ResourceController.UseResource(price);

                        data.priceGradeLevel += 1;
                        GameController.UserData.craftData.Invalidate();
                        gradePrice.UpdateLevel(data.priceGradeLevel);
                    } else
                    {
                        GameController.utils.ShowMiniBank(price, type.ToString("g") + "_PriceUpgrade");
                    }
                } else
                {
                    data.priceGradeLevel += 1;
                    GameController.UserData.craftData.Invalidate();
                    gradePrice.UpdateLevel(data.priceGradeLevel);
                }
            } else
            {
                UnityEngine.Debug.LogError("level or lock do not match");
            }
        }

        /// <summary>
        /// Same checks and payment flow as SizeUpgrade, applied to the time level and gradeTime,
        /// without the notification refresh.
        /// </summary>
        public void TimeUpgrade(bool free)
        {
            if (data.timeGradeLevel < config.timeGrades.GetMaxGrade() &&
                GameController.GradeController.IsUnlockAll(config.timeGrades.GetByGradeLevel(data.timeGradeLevel + 1).locks))
            {
                UserResources.UseResource price = config.timeGrades.GetByGradeLevel(data.timeGradeLevel + 1).gradePrice;
                if (free)
                {
                    data.timeGradeLevel++;
                    GameController.UserData.craftData.Invalidate();
                    gradeTime.UpdateLevel(data.timeGradeLevel);
                    return;
                }
                if (GameController.ResourceController.CanUseResource(price))
                {
                    GameController.ResourceController.UseResource(price);
                 
                    data.timeGradeLevel++;
                    GameController.UserData.craftData.Invalidate();
                    gradeTime.UpdateLevel(data.timeGradeLevel);
                }
                else
                {
                    GameController.utils.ShowMiniBank(price, type.ToString("g") + "_TimeUpgrade");
                }
            }
            else
            {
                 UnityEngine.Debug.LogError("level or lock do not match");
            }
        }

        public CustomResourceType Type { get { return type; } }
        
        /// <summary>
        /// Opens the craft parameter window for the given resource config, passing its type, tier
        /// and ID.
        /// </summary>
        public void OpenCraftWindow(OneCustomResourceConfig resource)
        {
            Assets.Scripts.UI.WindowManager.WindowManager.Instance.Open(new Assets.Scripts.UI.WindowManager.OpenData(Assets.Scripts.UI.WindowManager.WindowId.CraftParamWindow,
                        new Assets.Scripts.UI.Windows.WindowData.CraftParamData(resource.type, resource.tier, resource.GetID(),
                            resource.type), true), false);
        }

        /// <summary>
        /// Refreshes processItems and compares the size parameter's current value with the number
        /// of process items of this type. With a value of 3 and 2 items, the result is true.
        /// </summary>
        public bool IsHaveEmptyPlace()
        {
            processItems = GameController.UserData.craftData.GetProcessWithType(type);

            return gradableSize.GetValue() > processItems.Count;
        }
        /// <summary>
        /// Returns the number of process items of this type, not the size parameter's value.
        /// </summary>
        public int GetSize()
        {
            processItems = GameController.UserData.craftData.GetProcessWithType(type);

            return processItems.Count;
        }
        
        /// <summary>
        /// Detaching the view stops CheckState; an open bubble is left as it is.
        /// </summary>
        public void ResetView()
        {
            view = null;
        }

        /// <summary>
        /// The time parameter's value is a percentage cut from the base time. With a base of 600
        /// and a value of 25, the result is 600 - 150 = 450. The int cast drops any fraction.
        /// </summary>
        public int GetCraftTime(int tier)
        {
            Game.Configs.CraftParams tParams = GameController.Inventory.GetCraftParams(tier, Type);
            return (int)(tParams.time - (tParams.time * GradeTime.GetValue() / 100f));
        }

        public void UpdateBuble()
        {
            
        }
    }
}
