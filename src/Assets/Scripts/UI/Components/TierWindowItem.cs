/*
 * Draws one tier entry for a craft place and decides what a click does. FillComponent puts the
 * tier in one of three states: above the configured maximum (coming-soon stub), already reached by
 * the place's tierGradeLevel (craftable, with price and shortened time), or not yet reached
 * (upgradeable or locked by grade requirements). The result is stored in openParamWindow,
 * gradeTier, grade and isStub, which ClickItem reads to pick its action. Every resource change
 * re-runs FillComponent, so the affordability flags follow the player's balance.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class TierWindowItem : MonoBehaviour
    {
        [SerializeField] private GameObject ActiveContainer;
        [SerializeField] private GameObject UnActiveContainer;

        [SerializeField] private UILocale unlockTierLabel;
        [SerializeField] private UILocale lockTierLabel;
        [SerializeField] private UIResource priceResource;
        [SerializeField] private UILocale CraftTimeLabel;

        [SerializeField] private UIResource unlockPrice;

        [SerializeField] private GameObject UnLockContainer;
        [SerializeField] private GameObject NotAvialableContainer;

        [SerializeField] private GameObject CommingSoonContainer;
        
        [SerializeField] private UILocale CommingSoonLocale;

        [SerializeField] private RectTransform lockInfoImage;

        [SerializeField] private List<GameObject> starsImages;

        /// <summary>
        /// 1-based tier number; it also indexes starsImages at tierLevel - 1.
        /// </summary>
        private int tierLevel;

        private CraftPlaceModel model;
        /// <summary>
        /// True only for a reached tier whose craft price is currently affordable; ClickItem then
        /// opens the craft parameter window.
        /// </summary>
        private bool openParamWindow;
        /// <summary>
        /// True only for an unreached tier whose grade locks are all unlocked and whose grade price
        /// is affordable; ClickItem then upgrades.
        /// </summary>
        private bool gradeTier;
        private bool isInited;

        /// <summary>
        /// Grade config of an unreached tier, null for reached tiers. ClickItem uses it to tell a
        /// blocked grade from an unaffordable craft.
        /// </summary>
        private OneGrade grade;
        /// <summary>
        /// Marks a tier above maxTierCount; ClickItem then only shows a coming-soon balloon.
        /// </summary>
        private bool isStub;

        private Action<CustomResourceType, int> OnOpenWindow;
        
        /// <summary>
        /// The subscription is made in Awake, before Init, so the isInited check in the callback
        /// prevents a fill with no model. OnDestroy removes it.
        /// </summary>
        private void Awake()
        {
            GameController.ResourceController.OnResourceChanged += OnCoinsChangedCallback;
        }

        /// <summary>
        /// The changed resource type is ignored; each change refills the item with the stored tier
        /// and model.
        /// </summary>
        private void OnCoinsChangedCallback(TypeResources resource)
        {
            if (!isInited)
            {
                return;
            }
            FillComponent(tierLevel, model);
        }

        /// <summary>
        /// The flags are reset at the top, so a refill after an upgrade or a balance change does
        /// not keep values from the previous state.
        /// </summary>
        private void FillComponent(int tierLevel, CraftPlaceModel model)
        {
            isInited = true;
            this.tierLevel = tierLevel;
            openParamWindow = false;
            gradeTier = false;
            grade = null;
            unlockTierLabel.SetParams(new object[] { tierLevel });
            lockTierLabel.SetParams(new object[] { tierLevel });
            this.model = model;
            // tierLevel must be at least 1 and within starsImages. This runs before the stub
            // check, so stub tiers also show their star.
            starsImages[tierLevel - 1].SetActive(true);
            if (tierLevel > GameController.ConfigManager.GeneralSettings.maxTierCount)
            {
                isStub = true;
                CommingSoonContainer.SetActive(true);
                UnActiveContainer.SetActive(false);
                ActiveContainer.SetActive(false);
                CommingSoonLocale.SetParams(new object[] { GameController.ConfigManager.GeneralSettings.maxTierCount });
                return;
            }
            CommingSoonContainer.SetActive(false);
            // A reached tier is any level up to the place's current tierGradeLevel.
            if (tierLevel <= model.Data.tierGradeLevel)
            {
                openParamWindow = true;
                UnActiveContainer.SetActive(false);
                ActiveContainer.SetActive(true);
                CraftParams param = GameController.Inventory.GetCraftParams(tierLevel, model.Type);
                if (param != null)
                {
                    priceResource.Init(param.craftPrice);
                    if (!GameController.ResourceController.CanUseResource(param.craftPrice))
                    {
                        openParamWindow = false;
                    }
                    // Craft time is cut by the GradeTime percentage: time 600 with GradeTime 25
                    // gives 600 - 150 = 450, truncated to int before formatting.
                    TimeConverter t = new TimeConverter((int)(param.time - param.time * model.GradeTime.GetValue() / 100f));
                    CraftTimeLabel.SetParams(new object[] { t.GetHhMmSs() });
                }
            }
            else
            {
                ActiveContainer.SetActive(false);
                UnActiveContainer.SetActive(true);
                grade = model.Config.tierGrades.GetByGradeLevel(tierLevel);
                // If any lock is still closed, the tier is shown as not available and no unlock
                // price is drawn.
                if (!GameController.GradeController.IsUnlockAll(grade.locks))
                {
                    UnLockContainer.SetActive(false);
                    NotAvialableContainer.SetActive(true);
                    gradeTier = false;
                }
                else
                {
                    NotAvialableContainer.SetActive(false);
                    UnLockContainer.SetActive(true);
                    unlockPrice.Init(grade.gradePrice);
                    if (GameController.ResourceController.CanUseResource(grade.gradePrice))
                    {
                        gradeTier = true;
                    }
                }
            }
        }

        public void Init(int tierLevel, CraftPlaceModel model, Action<CustomResourceType, int> OnOpenWindow)
        {
            this.OnOpenWindow = OnOpenWindow;
            FillComponent(tierLevel, model);
        }

        /// <summary>
        /// Branches are checked in this order: stub, reached and affordable, upgradeable, unreached
        /// but blocked, and finally reached with an unaffordable craft price.
        /// </summary>
        public void ClickItem()
        {
            if (isStub)
            {
                BalloonManager.Open(lockInfoImage, "COMING_SOON", null, null, BallonDirection.Right);
                return;
            }
            if (openParamWindow)
            {
                // The owner's callback runs before the window opens.
                OnOpenWindow.SafeInvoke(model.Type, tierLevel);
                WindowManager.WindowManager.Open(WindowId.CraftParamWindow, new CraftParamData(model.Type, tierLevel));
                
            }
            else if (gradeTier)
            {
                // The item is refilled after the upgrade, so this tier is redrawn as reached.
                model.TearUpgrade(false);
                FillComponent(tierLevel, model);
            }
            else if (grade != null)
            {
                // Locked: a balloon lists the unmet locks. Unlocked but unaffordable: the mini
                // bank opens for the grade price. Otherwise a not-enough-money message box opens.
                if (!GameController.GradeController.IsUnlockAll(grade.locks))
                {
                    BalloonManager.Open(lockInfoImage, "YOU_NEED_TO_UPGRADE", GameController.GradeController.GetAllLocks(grade.locks), grade.locks, BallonDirection.Right);
                }
                else if (!GameController.ResourceController.CanUseResource(grade.gradePrice))
                {
                    GameController.utils.ShowMiniBank(grade.gradePrice, "GradeTier", false);
                }
                else
                {
                    WindowManager.WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData
                    {
                        headerKey = "MessageBox_Header_NotEnoughtMoney",
                        bodyKey = "MessageBox_Body_NotEnoughtMoney"
                    });
                }
            }
            else
            {
                // Only a reached tier gets here, because grade is null and openParamWindow was
                // cleared by an unaffordable craft price. If the price is still unaffordable, the
                // mini bank opens for it.
                CraftParams param = GameController.Inventory.GetCraftParams(tierLevel, model.Type);
                if (!GameController.ResourceController.CanUseResource(param.craftPrice))
                {
                    GameController.utils.ShowMiniBank(GameController.Inventory.GetCraftParams(tierLevel, model.Type).craftPrice, "DetailSelectTier", false);
                }
            }
        }

        /// <summary>
        /// Clears the callback and unsubscribes, so the resource controller no longer calls into a
        /// destroyed item.
        /// </summary>
        private void OnDestroy()
        {
            OnOpenWindow = null;
            GameController.ResourceController.OnResourceChanged -= OnCoinsChangedCallback;
        }
    }
}
