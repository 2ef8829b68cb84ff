/*
 * Shows the selected shop car's name, sale price, ad-boosted price and stats, and sells it either
 * directly or after a rewarded video. CreateWindow reads the car at
 * ShopCarsController.selectedCarNum, draws both prices and fills each stat row whose type matches.
 * It then shows either the live or the greyed-out video button, depending on ad readiness. The
 * video path subscribes to the ad controller's finish and skip events just before showing the ad.
 * Whichever event fires removes both handlers, so a later video does not reach this window again.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.Collection;
using Assets.Scripts.UI.WindowManager;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    public class SellCarWindow : BaseWindow
    {
        [SerializeField]
        private ResourceDrawer priceLabel;
        [SerializeField]
        private ResourceDrawer videoPriceLabel;
        [SerializeField]
        private ResourceDrawer videoPriceLabelDisable;

        [SerializeField]
        private GrayscaleImage videoResourceIconDisable;

        [SerializeField]
        private GameObject videoButton;
        [SerializeField]
        private GameObject videoButtonDisable;

        /// <summary>
        /// Rows are matched to the car's stats by Type; a row with no matching stat is not
        /// initialised here.
        /// </summary>
        [SerializeField]
        private List<CarTTXVisualize> infoList;

        [SerializeField]
        private CarNameDrawer _nameDrawer;

        public override void CreateWindow()
        {
            OneReadyCar car = GameController.UserData.inventoryData.GetCarByPlace(GameController.ShopCarsController.selectedCarNum);
            _nameDrawer.Draw(GameController.ConfigManager.CarCraftConfig.GetCarByID(car.ID));
            Game.UserResources.UseResource price = car.GetPrice(true);
            priceLabel.Draw(price);
            // Video price is the base count times videoCarMultiplier, rounded down: 150 × 1.5
            // gives 225, and 155 × 1.5 = 232.5 gives 232. The disabled label gets the same figure,
            // so both buttons show one amount.
            videoPriceLabel.Draw(price.type, Mathf.FloorToInt(price.count * GameController.ConfigManager.GeneralSettings.videoCarMultiplier));
            videoPriceLabelDisable.Draw(price.type, Mathf.FloorToInt(price.count * GameController.ConfigManager.GeneralSettings.videoCarMultiplier));
            videoResourceIconDisable.ActivateGrayscale();

            Dictionary<Game.Configs.Craft.CarCraftTTXType, float> ttxList = car.data.GetTtxList();
            // Every stat is compared with every row, so several rows of the same type are all
            // initialised.
            foreach (KeyValuePair<Game.Configs.Craft.CarCraftTTXType, float> item in ttxList)
            {
                for (int count = 0; count < infoList.Count; count++)
                {
                    if (infoList[count].Type == item.Key)
                    {
                        infoList[count].Init(item.Value, GameController.ConfigManager.CarCraftConfig.GetMaxTtx(item.Key), GameController.ConfigManager.CarCraftConfig.GetCarTTXLocale(item.Key).localeKey);
                    }
                }
            }

            // Readiness is checked once on open; the choice of button holds until the window is
            // created again.
            if (!GameController.AdvertisementController.IsUnityAdsReady("rewardedVideo"))
            {
                videoButton.SetActive(false);
                videoButtonDisable.SetActive(true);
            }
            else
            {
                videoButton.SetActive(true);
                videoButtonDisable.SetActive(false);
            }
        }

        public void SellButtonListener()
        {
            GameController.ShopCarsController.SellCurrentCar();
            Close();
            SoundsController.instance.PlaySound(SoundEvent.sellCar);
        }

        public void SellVideoButtonListener()
        {
            // Readiness is checked again at tap time; if no ad is ready, the tap does nothing.
            if (GameController.AdvertisementController.IsUnityAdsReady("rewardedVideo"))
            {
                // Handlers are attached before the ad is shown, so a finish or skip that fires
                // right away is still caught.
                GameController.AdvertisementController.OnFinishedUnityAds += OnCompleteShowVideo;
                GameController.AdvertisementController.OnSkippedUnityAds += OnSkipVideoListener;

                GameController.AdvertisementController.UnityAdsShowAd("rewardedVideo");
            }
        }

        /// <summary>
        /// A skipped video only unsubscribes: the car is not sold and the window stays open.
        /// </summary>
        private void OnSkipVideoListener()
        {
            GameController.AdvertisementController.OnFinishedUnityAds -= OnCompleteShowVideo;
            GameController.AdvertisementController.OnSkippedUnityAds -= OnSkipVideoListener;
        }

        private void OnCompleteShowVideo()
        {
            GAHelper.Instance.DesignEvent("WatchedVideo", "SellCar");
            GameController.AdvertisementController.OnFinishedUnityAds -= OnCompleteShowVideo;
            GameController.AdvertisementController.OnSkippedUnityAds -= OnSkipVideoListener;
            // Passes true to SellCurrentCar to mark the video sale, unlike the plain call in
            // SellButtonListener.
            GameController.ShopCarsController.SellCurrentCar(true);
            Close();
            SoundsController.instance.PlaySound(SoundEvent.sellCar);
        }

        public void ClickInfoListener()
        {

        }
    }
}
