/*
 * Shows the player's two upgrade tracks, parts per click and garage capacity, and buys the next
 * level of each. Awake caches player data, settings and shop references, hooks the grade buttons
 * of both GradeComponents and the location-grade event, and OnDestroy unhooks the same handlers.
 * Each fill method shows the current value, plus either the next-level value or a max-grade text
 * once the level reaches the maximum. A press checks that a next level exists and that the price
 * can be spent. It then upgrades and refreshes that panel, or opens the mini bank with the next
 * level's price.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Shop;
using Assets.Scripts.Game.PusnNotification;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    class PlayerWindow : BaseWindow
    {
        #region creation

        [SerializeField] private UILocale currentDetailsPerClick;
        [SerializeField] private UILocale nextDetailsPerClick;
        [SerializeField] private GameObject nextDetailsPerClickContainer;
        [SerializeField] private GameObject slashDetail;

        [SerializeField] private UILocale currentGarageCapacity;
        [SerializeField] private UILocale nextGarageCapacity;
        [SerializeField] private GameObject nextGarageCapacityContainer;
        [SerializeField] private GameObject slashGarage;

        [SerializeField] private GradeComponent detailsReplacer;
        [SerializeField] private GradeComponent garageReplacer;

        [SerializeField] private GameObject garageLabel;
        [SerializeField] private GameObject detailLabel;

        [SerializeField] private GameObject currentGarageLabel;
        [SerializeField] private GameObject currentDetailLabel;

        [SerializeField] private GameObject maxGradeGarageText;
        [SerializeField] private GameObject maxGradeDetailPerClickText;

        [SerializeField] private List<Image> characterImages;

        /// <summary>
        /// Replaced in UserDataOnOnReloadUserData when user data reloads, so the window never reads
        /// a stale PlayerData.
        /// </summary>
        private PlayerData playerData;
        private PlayerSettings playerSettings;
        private ShopCarsController shopCarsController;
        private CarsShopData carsShopData;
        private ShopCarsConfig shopCarsConfig;

        /// <summary>
        /// Read on every access rather than cached, so it always reflects the controller's current
        /// player.
        /// </summary>
        private Player _player
        {
            get { return GameController.Player; }
        }


        void Awake()
        {
            GameController.UserData.OnReloadUserData += UserDataOnOnReloadUserData;
            playerData = GameController.UserData.playerData;
            playerSettings = GameController.ConfigManager.PlayerSettings;
            shopCarsController = GameController.ShopCarsController;
            carsShopData = GameController.UserData.carShop;
            shopCarsConfig = GameController.ConfigManager.ShopCarsConfig;

            detailsReplacer.OnGradeButtonClick += OnGradeDetailsPressed;
            garageReplacer.OnGradeButtonClick += OnGradeGaragesPressed;

            GameController.LocationController.OnGradeLocation += SetCharacterImage;
            // Ties the details grade button to the tutorial step keyed by this string.
            detailsReplacer.InitTutorial("PlayerWindow_ClickUpgrade");
            SetCharacterImage();
        }

        private void UserDataOnOnReloadUserData()
        {
            playerData = GameController.UserData.playerData;
        }


        /// <summary>
        /// Shows only the image whose index equals the location grade minus one, so grade levels
        /// count from 1. For example, gradeLevel 2 shows characterImages[1]; a grade of 0 or one
        /// past the list's count hides every image.
        /// </summary>
        private void SetCharacterImage()
        {
            int currentLocation = GameController.UserData.locationData.gradeLevel;
            for (int i = 0; i < characterImages.Count; i++)
            {
                if (i == currentLocation - 1)
                {
                    characterImages[i].gameObject.SetActive(true);
                }
                else
                {
                    characterImages[i].gameObject.SetActive(false);
                }
            }
        }

        public override void CreateWindow()
        {
            base.CreateWindow();
            FillData();
        }

        /// <summary>
        /// The current value is always shown. The next-level value appears only below the maximum;
        /// at the maximum the labels and slash are hidden and the max text is shown.
        /// </summary>
        private void FillDetailsGradePanel()
        {
            currentDetailsPerClick.SetParams(_player.DetailGrade.GetValue());

            if (_player.DetailGrade.GetLevel() < _player.DetailGrade.GetMaxLevel())
            {
                nextDetailsPerClickContainer.SetActive(true);
                nextDetailsPerClick.SetParams(_player.DetailGrade.GetValueByNextLevel());
                slashDetail.SetActive(true);
            }
            else
            {
                maxGradeDetailPerClickText.SetActive(true);
                nextDetailsPerClickContainer.SetActive(false);
                currentDetailLabel.SetActive(false);
                detailLabel.SetActive(false);
                slashDetail.SetActive(false);
            }
            bool isFree = GameController.FreeActivitiesController.IsFree(FreeActivityType.PlayerGrade);
            // The free flag is passed along so the grade component can show the upgrade as free.
            detailsReplacer.FillButtonState(playerSettings.details, playerData.currentGradeLevel, isFree);
        }

        private void FillGarageGradePanel()
        {
            // The current value is the shop's place count, while the next value comes from the
            // GarageCapacity grade.
            currentGarageCapacity.SetParams(shopCarsController.GetPlacesCount());

            if (shopCarsController.GarageCapacity.GetLevel() < shopCarsController.GarageCapacity.GetMaxLevel())
            {
                nextGarageCapacityContainer.SetActive(true);
                nextGarageCapacity.SetParams(shopCarsController.GarageCapacity.GetValueByNextLevel());
                slashGarage.SetActive(true);
            }
            else
            {
                maxGradeGarageText.SetActive(true);
                nextGarageCapacityContainer.SetActive(false);
                currentGarageLabel.SetActive(false);
                garageLabel.SetActive(false);
                slashGarage.SetActive(false);
            }
            // The garage button never gets the free state; only the details track asks
            // FreeActivitiesController.
            garageReplacer.FillButtonState(shopCarsConfig.capasityGrades, carsShopData.currentCapacityGrade, false);
        }

        private void FillData()
        {
            FillDetailsGradePanel();
            FillGarageGradePanel();
        }

        public void OnGradeDetailsPressed()
        {
            // Nothing happens at the maximum grade, because GetByGradeLevel is only asked for the
            // next level when currentGradeLevel + 1 is within range.
            if (playerData.currentGradeLevel < playerSettings.details.GetMaxGrade())
            {
                var isFree = GameController.FreeActivitiesController.IsFree(FreeActivityType.PlayerGrade);
                // Prices are looked up for the level after the current one: at level 3 this reads
                // level 4's gradePrice.
                var gradePrice = playerSettings.details.GetByGradeLevel(playerData.currentGradeLevel + 1).gradePrice;
                var usageResource = new Assets.Scripts.Game.UserResources.UseResource()
                {
                    count = isFree ? 0 : gradePrice.count,
                    type = gradePrice.type,
                };
                if (isFree)
                {
                    // The free use is consumed before the affordability check and before GradeUp,
                    // which receives the same isFree flag.
                    GameController.FreeActivitiesController.UseForFree(FreeActivityType.PlayerGrade);
                }

                if (GameController.ResourceController.CanUseResource(usageResource))
                {
                    _player.GradeUp(isFree);
                    GAHelper.Instance.DesignEvent("GradePlayerDetails_id", _player.DetailGrade.GetLevel().ToString());
                    FillDetailsGradePanel();
                    GameController.PushManager.UpdateLastUserAction(LastUserAction.PlayerParamGrade);
                }
                else
                {
                    // The mini bank gets the full next-level price even when the upgrade was free,
                    // along with a source tag for that bank.
                    GameController.utils.ShowMiniBank(playerSettings.details.GetByGradeLevel(playerData.currentGradeLevel+1).gradePrice , "PlayerDetailsGrade");
                }

            }
        }
        
        public void OnGradeGaragesPressed()
        {
            // Same pattern as the details track, but the garage check spends through
            // CanUseResource with the config price directly and never offers a free grade.
            if (carsShopData.currentCapacityGrade < shopCarsConfig.capasityGrades.GetMaxGrade())
            {
                if (GameController.ResourceController.CanUseResource(shopCarsConfig.capasityGrades.GetByGradeLevel(carsShopData.currentCapacityGrade+1).gradePrice))
                {     
                    GameController.PushManager.UpdateLastUserAction(LastUserAction.PlayerParamGrade);
                    // The action time is recorded before the size grade here, while the details
                    // track records it after the refresh.
                    shopCarsController.SizeGrade(false);
                    GAHelper.Instance.DesignEvent("GradeSalonCapacity_id", GameController.ShopCarsController.GarageCapacity.GetLevel().ToString());
                    // Raises the player's shared upgrade event so other listeners learn of the
                    // capacity change.
                    GameController.Player.OnPlayerParamUpgrade.SafeInvoke();
                    FillGarageGradePanel();
                }
                else
                {
                    GameController.utils.ShowMiniBank(shopCarsConfig.capasityGrades.GetByGradeLevel(carsShopData.currentCapacityGrade + 1).gradePrice, "CarShopCapacityGrade");
                }
            }
        }
        #endregion

        #region Listeners

        public override void BackButtonProcesseor()
        {
            Close();
        }

        /// <summary>
        /// Removes exactly the four handlers added in Awake, since the controllers and components
        /// outlive this window.
        /// </summary>
        private void OnDestroy()
        {
            GameController.LocationController.OnGradeLocation -= SetCharacterImage;
            GameController.UserData.OnReloadUserData -= UserDataOnOnReloadUserData;
            detailsReplacer.OnGradeButtonClick -= OnGradeDetailsPressed;
            garageReplacer.OnGradeButtonClick -= OnGradeGaragesPressed;
        }
        #endregion
    }
}
