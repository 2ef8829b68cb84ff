/*
 * Loads the game's configuration sections from JSON files named in Constants.ConfigFiles and
 * exposes each one as a read-only property on a single ConfigManager object. Init reads the files
 * one after another in a fixed order. It builds the power-up section through its own manager
 * instead of a JSON load. Unless told not to, it then calls ConvertConfigs to run a ConvertAll
 * pass over selected sections. The properties are not assigned until Init runs, and ConvertConfigs
 * reads the sections Init has just set, so loading must come before conversion.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Analytics;
using Assets.Scripts.Game.Configs.Build;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Configs.Grades;
using Assets.Scripts.Game.Configs.PushNotification;
using Assets.Scripts.Game.Configs.Resource;
using Assets.Scripts.Game.Configs.Social;
using Assets.Scripts.Game.Configs.WindowManager;
using Game.Configs;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Holds one object per config section. Other code reads them through the public getters, but
    /// every setter is private, so only Init inside this class can assign them.
    /// </summary>
    public class ConfigManager
    {
        public GeneralSettings GeneralSettings { get; private set; }
        /// <summary>
        /// Only this property carries ConfigEditorIgnore. The attribute does nothing by itself and
        /// matters only to code that inspects these properties by reflection.
        /// </summary>
        [ConfigEditorIgnore]
        public RatingSettings RatingSettings { get; private set; }
        public PlayerSettings PlayerSettings { get; private set; }
        public InventoryConfig InventoryConfig { get; private set; }
        public UnitsSettings UnitsSettings { get; private set; }
        /// <summary>
        /// Unlike the other sections, this one is not read with JsonHelper.LoadJson; it is created
        /// with new and filled by its own Init call.
        /// </summary>
        public PowerUpsConfigsManager PowerUpsConfigsManager { get; private set; }
        public CraftPlaceConfig CraftPlaceConfig { get; private set; }
        public CarCraftConfig CarCraftConfig { get; private set; }
        public LocationConfig LocationConfig { get; private set; }
        public ShopCarsConfig ShopCarsConfig { get; private set; }
        public DecorSettings DecorSettings { get; private set; }
        public ManagersConfig ManagersConfig { get; private set; }
        public QuestGeneratorConfig QuestGeneratorConfig { get; private set; }
        public LockDescConfig LockDescConfig { get; private set; }
        public CustomizeCarConfig CustomizeCarConfig { get; private set; }
        public UserStoriesConfig UserStoriesConfig { get; private set; }
        public InterstitialConfig InterstitialConfig { get; private set; }
        public VideoRewardConfig VideoRewardConfig { get; private set; }
        public IAPConfig IAPConfig { get; private set; }
        public LocaleKeyWordConfig LocaleKeyWordConfig { get; private set; }
        public TutorialConfig TutorialConfig { get; private set; }
        public CollectionsConfig CollectionsConfig { get; private set; }
        public AdvertisementConfig AdvertisementConfig { get; private set; }
        public PushNotificationConfig NotificationConfig { get; private set; }
        public SocialConfig SocialConfig { get; private set; }
        public BuildConfig BuildConfig { get; private set; }
        public LocalizationConfig Localization { get; private set; }
        public DailyBonusConfig DailyBonusConfig { get; private set; }
        public RatingConfig RatingConfig { get; private set; }
        public ResourcesConfig ResourceConfig { get; private set; }
        public WindowManagerConfig WindowManagerConfig { get; private set; }
        public FreeActivitiesConfig FreeActivitiesConfig { get; private set; }
        public AnalyticsConfig AnalyticsConfig { get; private set; }
        public RateConfig RateConfig { get; private set; }

        /// <summary>
        /// Loads the sections in the order written, each assignment replacing any object from an
        /// earlier call, then converts them when needConvert is true, which is the default. If a
        /// load throws, the exception leaves Init and the properties after it keep whatever they
        /// held before. Passing false, for example, leaves PlayerSettings exactly as deserialized,
        /// with no ConvertAll run on it.
        /// </summary>
        public void Init(bool needConvert = true)
        {
            GeneralSettings = JsonHelper.LoadJson<GeneralSettings>(Constants.ConfigFiles.GeneralConfig);
            RatingSettings = JsonHelper.LoadJson<RatingSettings>(Constants.ConfigFiles.RatingConfig);
            PlayerSettings = JsonHelper.LoadJson<PlayerSettings>(Constants.ConfigFiles.PlayerConfig);
            InventoryConfig = JsonHelper.LoadJson<InventoryConfig>(Constants.ConfigFiles.InventoryConfig);
            UnitsSettings = JsonHelper.LoadJson<UnitsSettings>(Constants.ConfigFiles.UnitsConfig);
            DecorSettings = JsonHelper.LoadJson<DecorSettings>(Constants.ConfigFiles.DecorConfig);
            // The manager is assigned to the property first and then initialized in place, so its
            // Init works on the same object that callers see through the getter.
            PowerUpsConfigsManager = new PowerUpsConfigsManager();
            PowerUpsConfigsManager.Init();
            CraftPlaceConfig = JsonHelper.LoadJson<CraftPlaceConfig>(Constants.ConfigFiles.CraftPlaceConfig);
            CarCraftConfig = JsonHelper.LoadJson<CarCraftConfig>(Constants.ConfigFiles.CarCraftConfig);
            LocationConfig = JsonHelper.LoadJson<LocationConfig>(Constants.ConfigFiles.LocationConfig);
            ShopCarsConfig = JsonHelper.LoadJson<ShopCarsConfig>(Constants.ConfigFiles.ShopCarsConfig);
            ManagersConfig = JsonHelper.LoadJson<ManagersConfig>(Constants.ConfigFiles.ManagersConfig);
            ManagersConfig = JsonHelper.LoadJson<ManagersConfig>(Constants.ConfigFiles.ManagersConfig);
            QuestGeneratorConfig = JsonHelper.LoadJson<QuestGeneratorConfig>(Constants.ConfigFiles.QuestGeneratorConfig);
            LockDescConfig = JsonHelper.LoadJson<LockDescConfig>(Constants.ConfigFiles.LockDescription);
            CustomizeCarConfig =
                JsonHelper.LoadJson<CustomizeCarConfig>(Constants.ConfigFiles.CustomizeCar);
            UserStoriesConfig = JsonHelper.LoadJson<UserStoriesConfig>(Constants.ConfigFiles.UserStories);
            InterstitialConfig = JsonHelper.LoadJson<InterstitialConfig>(Constants.ConfigFiles.Interstitial);
            VideoRewardConfig = JsonHelper.LoadJson<VideoRewardConfig>(Constants.ConfigFiles.VideoReward);
            IAPConfig = JsonHelper.LoadJson<IAPConfig>(Constants.ConfigFiles.IAP);
            LocaleKeyWordConfig = JsonHelper.LoadJson<LocaleKeyWordConfig>(Constants.ConfigFiles.LocaleKeyWord);
            TutorialConfig = JsonHelper.LoadJson<TutorialConfig>(Constants.ConfigFiles.TutorialConfig);
            CollectionsConfig = JsonHelper.LoadJson<CollectionsConfig>(Constants.ConfigFiles.CollectionsConfig);
            AdvertisementConfig = JsonHelper.LoadJson<AdvertisementConfig>(Constants.ConfigFiles.Advertisement);
            NotificationConfig = JsonHelper.LoadJson<PushNotificationConfig>(Constants.ConfigFiles.PushNotificationConfig);
            SocialConfig = JsonHelper.LoadJson<SocialConfig>(Constants.ConfigFiles.SocialConfig);
            BuildConfig = JsonHelper.LoadJson<BuildConfig>(Constants.ConfigFiles.BuildConfig);
            Localization = JsonHelper.LoadJson<LocalizationConfig>(Constants.ConfigFiles.LocalizationConfig);
            DailyBonusConfig = JsonHelper.LoadJson<DailyBonusConfig>(Constants.ConfigFiles.DailyBonusConfig);
            RatingConfig = JsonHelper.LoadJson<RatingConfig>(Constants.ConfigFiles.RatingConfig);
            ResourceConfig = JsonHelper.LoadJson<ResourcesConfig>(Constants.ConfigFiles.ResourceConfig);
            WindowManagerConfig = JsonHelper.LoadJson<WindowManagerConfig>(Constants.ConfigFiles.WindowManagerConfig);
            FreeActivitiesConfig = JsonHelper.LoadJson<FreeActivitiesConfig>(Constants.ConfigFiles.FreeActivitiesConfig);
            AnalyticsConfig = JsonHelper.LoadJson<AnalyticsConfig>(Constants.ConfigFiles.AnalyticsConfig);
            RateConfig = JsonHelper.LoadJson<RateConfig>(Constants.ConfigFiles.RateConfig);


            // Skipping this step still leaves all sections loaded; only the ConvertAll pass is
            // omitted.
            if (needConvert)
            {
                ConvertConfigs();
            }
        }


        /// <summary>
        /// Runs ConvertAll on the sections that need it, using the objects Init has just assigned,
        /// so it must run only after the loads above. Sections not listed here, such as
        /// GeneralSettings or SocialConfig, stay as loaded.
        /// </summary>
        private void ConvertConfigs()
        {
            PlayerSettings.ConvertAll();
            CarCraftConfig.ConvertAll();
            ShopCarsConfig.ConvertAll();
            // UnitsSettings gets no ConvertAll of its own; instead each entry of UnitParams is
            // converted by index. With a Count of 3, entries 0, 1 and 2 are converted in that
            // order, and an empty list converts nothing.
            for (int i = 0; i < UnitsSettings.UnitParams.Count; i++)
            {
                UnitsSettings.UnitParams[i].ConvertAll();
            }
            InventoryConfig.ConvertAll();
            // Same pattern as the unit list: the CraftPlaceConfig container is not converted
            // itself, only each element of placeConfigs in index order.
            for (int i = 0; i < CraftPlaceConfig.placeConfigs.Count; i++)
            {
                CraftPlaceConfig.placeConfigs[i].ConvertAll();
            }
            // These last four sections convert as whole objects, after both per-element loops have
            // finished.
            LocationConfig.ConvertAll();
            ManagersConfig.ConvertAll();
            LockDescConfig.ConvertAll();
            CustomizeCarConfig.ConvertAll();
        }
    }

    public class ConfigManagerChecker
    {

    }
}
