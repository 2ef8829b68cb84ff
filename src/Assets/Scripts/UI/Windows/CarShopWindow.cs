/*
 * Shows the car shop's current and next-grade capacity and maximum tier, and lets the player buy
 * either grade. Each grade button calls ShopCarsController, then FillData redraws the texts. When
 * a grade has reached its config maximum, the next-value text and its button are hidden.
 */
using Assets.Scripts.Game.Locale;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    class CarShopWindow : BaseWindow
    {
        [SerializeField] private UILocale currentTierText;
        [SerializeField] private UILocale nextTierText;
        
        [SerializeField] private UILocale currentSizeText;
        [SerializeField] private UILocale nextSizeText;
        
        [SerializeField] private Button tierGradeButton;
        [SerializeField] private Button sizeGradeButton;

		public void OnTierGradeClick()
        {
            // FillData runs right after the grade call, so the texts show the values of the new
            // grade.
            ShopCarsController.TierGrade(false);
            FillData();
        }
        
        public void OnSizeGradeClick()
        {
            ShopCarsController.SizeGrade(false);
            // The level is read after SizeGrade, so the event carries the new capacity level.
            GAHelper.Instance.DesignEvent("GradeSalonCapacity_id", ShopCarsController.GarageCapacity.GetLevel().ToString());
            FillData();
        }

        public override void CreateWindow()
        {
            FillData();
        }

        private void FillData()
        {
            var userData = GameController.UserData.carShop;
            var config = GameController.ConfigManager.ShopCarsConfig;
            // Shown capacity is the regular place count plus the overcap places.
            currentSizeText.SetParams(ShopCarsController.GetPlacesCount() + ShopCarsController.OvercapCarPlacesCount);
            // Next-level values are shown only while the user's grade is below the config's
            // maximum grade.
            if (config.capasityGrades.GetMaxGrade() > userData.currentCapacityGrade)
            {
                nextSizeText.SetParams(ShopCarsController.GetPlacesCountNextLevel());
            }
            else
            {
                nextSizeText.gameObject.SetActive(false);
                sizeGradeButton.gameObject.SetActive(false);
            }

            currentTierText.SetParams(ShopCarsController.GetMaxTier());
            if (config.tierGrades.GetMaxGrade() > userData.currentTierGrade)
            {
                nextTierText.SetParams(ShopCarsController.GetMaxTierNextLevel());
            }
            else
            {
                nextTierText.gameObject.SetActive(false);
                tierGradeButton.gameObject.SetActive(false);
            }
        }
    }
}
