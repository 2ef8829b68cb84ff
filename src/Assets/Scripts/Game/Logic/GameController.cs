/*
 * Builds the game's shared services when the scene starts, exposes them through static properties,
 * and runs the per-frame timekeeping and periodic saving. Awake sets up configuration, user data
 * and most controllers in a fixed order. Start opens the analytics session and loading screen and
 * creates the IAP manager. OnUISceneLoaded then creates the controllers that need the UI scene.
 * Update tracks unix time and play seconds, and FixedUpdate saves changed data every ten seconds
 * outside the tutorial. RESTART destroys root objects and loads another scene, and OnDestroy sets
 * a flag so the next Awake takes over the singleton.
 */
using System;
using Action = System.Action;
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.Logic.PowerUps;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.Logic.Shop;
using Assets.Scripts.Game.UI;
using Game.Logic;
using Game.Logic.Iaps;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.Ads;
using Assets.Scripts.Engine.AssetBundleManager;
using Assets.Scripts.Engine.ResourceManager;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.ProfileSync;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UI.Emitter;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.Network;
using Assets.Scripts.Social;
using Assets.Scripts.Game.Components;
using Assets.Scripts.IAP;
using Assets.Scripts.UI.BubbleManager;
using Assets.Scripts.UI.Components;
using Assets.Scripts.Push;
using Assets.Scripts.Game.CarCustomization;
using Assets.Scripts.UI.WindowManager;
using UnityEngine.SceneManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.UI;
using System.Collections;
using System.Linq;
using LitJson;
using UnityEngine;
using Assets.Scripts.UI.TransitionManager;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.GameAnalytics;

namespace Assets.Scripts.Game.Logic
{
	/// <summary>
	/// Static properties that read instance fields dereference instance, so they throw until some
	/// Awake has assigned it; properties with private setters stay null until Awake, Start or
	/// OnUISceneLoaded creates them.
	/// </summary>
	internal class GameController : MonoBehaviour
	{
		#region Types

		public enum SCENES
		{
			Loader,
			Main
		}

		#endregion

        #region Fields
        [SerializeField] private InputController inputController;
        [SerializeField] private UnitController unitController;
        [SerializeField] private ViewPathController viewPathController;
        [SerializeField] private PowerUpsController powerUpsController;
        [SerializeField] private ResourceManager resourceManager;
        [SerializeField] private LocationController locationController;
        [SerializeField] private CraftPlaceController craftPlaceController;
        [SerializeField] private DecorController decorController;
        private QuestController questController;
        private ModifierController modifierController;
        [SerializeField] private UiEmitterController emitterController;
        [SerializeField] private CanvasConfig canvasConfig;
        [SerializeField] private IconsManager iconsManager;
        [SerializeField] private CameraCaptureController captureController;
        [SerializeField] private CarPool carPool;

        /// <summary>
        /// Filled only by RegisterSceneObject, which creates each list the first time its scene
        /// type appears; the same object can be added more than once.
        /// </summary>
        private Dictionary<SceneType, List<GameObject>> sceneObjects = new Dictionary<SceneType, List<GameObject>>();

        /// <summary>
        /// Unix seconds at the last UpdateCurrentUnixTime call, first set in Awake so the first
        /// per-frame difference is small rather than the whole epoch.
        /// </summary>
        private int currentUnixTime;

        [SerializeField]
        private GameObject playerPrefab;

        [SerializeField] private Player player;
        private CustomizationPlace customizationPlace;

        [SerializeField]
        private AssetBundleController assetBundleController;

        [SerializeField]
        private AdvertisementController advertisementController;

        [SerializeField] private ConnectionManager connectionManager;
        [SerializeField] private VersionController _versionController;

        private PushManager pushManager;

        public static bool isFirstInit;

        private SceneType currentSceneType;

        /// <summary>
        /// Assigned in Awake and never cleared, so after a restart it still points at the destroyed
        /// object until the next Awake replaces it.
        /// </summary>
        public static GameController instance = null;
        #endregion

        /// <summary>
        /// Stores the pool in the same serialized field that the static CarPool property returns.
        /// </summary>
        public GameController(CarPool carPool)
        {
            this.carPool = carPool;
        }

        #region Events

        /// <summary>
        /// Raised after the UI scene follows a location load (AfterLoadScene) and again after a
        /// reload (LocationControllerOnOnLoadLocation).
        /// </summary>
        public System.Action OnStartApplication;

        public Action<int> OnSelectCarFromCraftWindow;
        public Action OnPlaySelectedAnimation;
        public event Action RotateButtons;
        public event Action<SceneType> OnCompleteSwitchToScene;
        public event Action UpdateAction;
        /// <summary>
        /// Raised in OnUISceneLoaded after the offer and interstitial controllers exist but before
        /// DailyBonusController and pushManager are created; TryShowSyncDialog also uses it for a
        /// one-shot subscription.
        /// </summary>
        public event Action OnUISceneLoadedEvent;
        public event Action OnPlayerLoading;
        public event Action OnRotatorReset;

        public event Action OnSocialLogin;
        public event Action OnTouchAction;
        public event Action OnFixedUpdate;
        public Action OnHidePlaceHolder;
        #endregion

        #region Properties

        public event Action OnCompleteInitPlayer;

        /// <summary>
        /// Created in Awake before Update, FixedUpdate or the focus handlers read it.
        /// </summary>
        public static UserDataContainer UserData { get; private set; }
        public static ConfigManager ConfigManager { get; private set; }
        public static Assets.Scripts.Engine.Utils utils { get; private set; }
     
        public static TutorialController TutorialController { get; private set; }
        public static IapManager IapManager { get; private set; }
        public static ProfileController ProfileController { get; private set; }
        public static VersionController VersionController { get { return instance._versionController; } }
        public static ConnectionManager ConnectionManager {get { return instance.connectionManager; }}
        public static ProxyController ProxyController { get; private set; }
        public static UnitController UnitController { get { return instance.unitController; } }
        public static ViewPathController ViewPathController { get { return instance.viewPathController; } }
        public static GradeController GradeController { get; private set; }
        public static Inventory Inventory { get; private set; }
        public static InputController InputController { get { return instance.inputController; } }
        public static PowerUpsController PowerUpsController { get { return instance.powerUpsController; } }
        public static LocationController LocationController { get { return instance.locationController; } }
        public static ResourceManager ResourceManager { get { return instance.resourceManager; } }
        public static CraftPlaceController CraftPlaceController { get { return instance.craftPlaceController; } }
        public static CarCraftController CarCraftController { get; private set; }
        public static ShopCarsController ShopCarsController { get; private set; }
        public static DecorController DecorController { get { return instance.decorController; } }
        public static ModifierController ModifierController { get { return instance.modifierController; } }
        public static Player Player { get { return  instance.player; } }
        public static QuestController QuestController { get{ return instance.questController; } }
        public static ManagerController ManagerController { get; private set; }
        public static UiEmitterController EmitterController { get{ return instance.emitterController; } }
        public static CanvasConfig CanvasConfig { get{ return instance.canvasConfig; } }
        public static IconsManager IconsManager { get{ return instance.iconsManager; } }
        public static CarModelGameBuilder CarBuilder { get; private set; }
        public static CameraCaptureController CaptureController { get{ return instance.captureController; } }
        public static InterstitialController InterstitialController { get; private set; }
        public static BankController BankController { get; private set; }
        public static CustomizationPlace CustomizationPlace { get{ return instance.customizationPlace; } }
        public static CarPool CarPool { get{ return instance.carPool; } }
        public static OfferController OfferController { get; private set; }
        public static AssetBundleController AssetBundleController { get{ return instance.assetBundleController; } }
        public static AdvertisementController AdvertisementController { get{ return instance.advertisementController; } }
        public static PushManager PushManager { get{ return instance.pushManager; } }
        public static UINotificationManager UiNotificationManager { get; private set; }
        public static BackButtonController BackButtonController { get; private set; }
        public static DailyBonusController DailyBonusController { get; private set; }
        public static ResourceController ResourceController { get; private set; }
        public static VideoController VideoController { get; private set; }
        public static FreeActivitiesController FreeActivitiesController { get; private set; }
        public static AnalyticsController AnalyticsController { get; private set; }
        public static RateController RateController { get; private set; }
        public static ConnectionChecker ConnectionChecker { get; private set; }
        /// <summary>
        /// Read from the instance field, so it is only as fresh as the last Update, resume or focus
        /// gain.
        /// </summary>
        public static int CurrentUnixTime { get { return instance.currentUnixTime; } }
        public static bool InGame { get; set; }

        /// <summary>
        /// Flipped by OnPauseCallback each time the input controller raises OnPause.
        /// </summary>
        public bool IsPause { get; set; }
        public static AutoProduceController produceController { get; private set; }
        #endregion
        #region Main Methods

        private void Awake()
        {
            // The first controller, or the first one after OnDestroy set isRestart, becomes the
            // instance; any other copy returns here without registering itself or rebuilding the
            // static services.
            if (instance == null || isRestart)
            {
                isFirstInit = false;
                instance = this;
                isRestart = false;
                // Keeps this object alive across scene loads; only RESTART destroys it explicitly.
                DontDestroyOnLoad(this);
            }
            else
                return;

            isStartApplication = false;

            PerfomanceController.Instansiate();

            // Registers a LitJson importer for the abstract craft-details type: it reads the
            // "dataType" field, serializes the node back to JSON and fills a new object of the
            // named subclass. An unrecognised "dataType" yields null.
            JsonMapper.RegisterImporter<JsonData, CraftDetailsTemplateData>(
                delegate(JsonData reader)
                {
                    string namedata = ( (IDictionary)reader)["dataType"].ToString();
                    if (namedata == "CraftDetailsByCraftParamsTemplateData")
                    {
                        var craft = new CraftDetailsByCraftParamsTemplateData();
                        JsonMapper.ToObject<CraftDetailsByCraftParamsTemplateData>(reader.ToJson(), craft);
                        return craft;
                    }
                    else if (namedata == "CraftDetailsByIdTemplateData")
                    {
                        var craft = new CraftDetailsByIdTemplateData();
                        JsonMapper.ToObject<CraftDetailsByIdTemplateData>(reader.ToJson(), craft);
                        return craft;
                    }
                    else if (namedata == "CraftDetailsByParamsTemplateData")
                    {
                        var craft = new CraftDetailsByParamsTemplateData();
                        JsonMapper.ToObject<CraftDetailsByParamsTemplateData>(reader.ToJson(), craft);
                        return craft;
                    }
                    return null;
                });

            // Same discriminator pattern for car-craft templates; for example a node whose
            // "dataType" is "CarCraftTemplateDataAny" comes back as a CarCraftTemplateDataAny
            // filled from the same JSON.
            JsonMapper.RegisterImporter<JsonData, CarCraftTemplateData>(
                delegate(JsonData reader)
                {
                    string namedata = ((IDictionary)reader)["dataType"].ToString();

                    if (namedata == "CarCraftTemplateDataByID")
                    {
                        var car = new CarCraftTemplateDataByID();
                        JsonMapper.ToObject<CarCraftTemplateDataByID>(reader.ToJson(), car);
                        return car;
                    }

                    if (namedata == "CarCraftTemplateDataByParams")
                    {
                        var car = new CarCraftTemplateDataByParams();
                        JsonMapper.ToObject<CarCraftTemplateDataByParams>(reader.ToJson(), car);
                        return car;
                    }

                    if (namedata == "CarCraftTemplateDataAny")
                    {
                        var car = new CarCraftTemplateDataAny();
                        JsonMapper.ToObject<CarCraftTemplateDataAny>(reader.ToJson(), car);
                        return car;
                    }
                    return null;
                });
            

            isUpgradeLocation = false;

            BackButtonController = new BackButtonController();

            // Configuration is loaded first because ResourceController below and the frame-rate
            // setting read ConfigManager settings.
            ConfigManager = new ConfigManager();
            ConfigManager.Init(true);

            ConnectionChecker = new ConnectionChecker();

            RateController = new RateController();

            ProxyController = new ProxyController();

            utils = new Assets.Scripts.Engine.Utils();
            // Seeds the clock so UpdateCurrentUnixTime's "time > 0" check passes from the first
            // frame.
            currentUnixTime = utils.ConvertToUnixTime(DateTime.Now);

            AnalyticsController = new AnalyticsController();
            connectionManager.Init();
            UserData = new UserDataContainer();
            UserData.InitContainer();
            // Records the running app version in the user data after the container is initialised.
            UserData.generalData.appSaveVersion = Application.version;

            ResourceController = new ResourceController(ConfigManager.PlayerSettings.resources);
            VideoController = new VideoController();

            TutorialController = new TutorialController();
            // Lets TutorialControllerOnOnNewStep detect the end of the tutorial and report it.
            TutorialController.OnNewStep += TutorialControllerOnOnNewStep;

            modifierController = new ModifierController();
            GradeController = new GradeController();

            ProfileController = new ProfileController();
            // Unsubscribed in OnDestroy so a destroyed controller does not keep receiving reward
            // requests.
            ProfileController.OnShowRewardWindow += ShowRewardFBDialog;

            // Must exist before StartOfflineProduces runs further down in this method.
            produceController = new AutoProduceController();
            powerUpsController.Init();
            UnitController.Init();
            ManagerController = new ManagerController();

            BankController = new BankController();

            assetBundleController.InitManifest();

            ResourceManager.Init();
            CarBuilder = new CarModelGameBuilder();

            UiNotificationManager = new UINotificationManager();
            CarCraftController = new CarCraftController();
            ShopCarsController = new ShopCarsController();

            questController = new QuestController();
            FreeActivitiesController = new FreeActivitiesController();

            // Runs only after produceController and the other services above are built.
            StartOfflineProduces();

            // With vSync off, Unity honours targetFrameRate; with vSyncCount above zero the target
            // would be ignored.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = ConfigManager.GeneralSettings.targetFrameRate;
            // Caps the time step of a long frame at 0.33 s, which limits how many FixedUpdate
            // calls Unity runs to catch up after a stall.
            Time.maximumDeltaTime = 0.33f;

            // Pausing is a toggle driven by the input controller, not an explicit on or off value.
            inputController.OnPause += OnPauseCallback;

            SocialHelper.Instance.Init("fb", () => { });
            Inventory = new Inventory();

            // Runs last among the game services, after inventory and quests exist.
            questController.InitialCheck();

            // Turns off the Android JNI helper's debug output.
            AndroidJNIHelper.debug = false;
        }

        /// <summary>
        /// Called from Awake, on resume in OnApplicationPause and after a reload, so produce checks
        /// repeat each time the game comes back.
        /// </summary>
        public void StartOfflineProduces()
        {
            produceController.CheckProduceItems();
            produceController.StartProducing();
        }

        /// <summary>
        /// A null step with index 0 is treated as the tutorial's end; unsubscribing here means the
        /// end event is sent once per subscription.
        /// </summary>
        private void TutorialControllerOnOnNewStep(OneTutorialStep oneTutorialStep, int i)
        {
            if (oneTutorialStep == null && i == 0)
            {
                TutorialController.OnNewStep -= TutorialControllerOnOnNewStep;
                AnalyticsController.SendEndTutorialEvent();
            }
        }

        public void SendInitPlayerSignal()
        {
            OnCompleteInitPlayer.SafeInvoke();
        }

        /// <summary>
        /// The IAP manager is created here rather than in Awake, so it stays null until Start;
        /// OnApplicationFocus checks for that.
        /// </summary>
        private void Start()
        {
            try
            {
                GAHelper.Instance.StartSession();
                LoadingScreen.instance.StartAppLoadingScreen();

                IapManager = new IapManager();
                androidApiVersion = utils.GetSDKLevel();
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("Start trace : {0}", ex.StackTrace);
                // Rethrows after logging the stack trace so Unity still reports the original
                // exception.
                throw;
            }
        }

        /// <summary>
        /// One-shot handler subscribed by UpgradeLocation; it removes itself so the next location
        /// load does not repeat this sequence.
        /// </summary>
        private void AfterLoadScene()
        {
            LoadUiScene();
            OnStartApplication.SafeInvoke();
            LocationController.OnLoadLocation -= AfterLoadScene;

            SoundsController.instance.OnStartLoadingGameScene();
            SoundsController.instance.OnEndLoadingScene();
        }

        /// <summary>
        /// Only arms AfterLoadScene; the work happens when LocationController next raises
        /// OnLoadLocation.
        /// </summary>
        public void UpgradeLocation()
        {
            LocationController.OnLoadLocation += AfterLoadScene;
        }

        private void OnPauseCallback()
        {
            IsPause = !IsPause;
        }

        public void CheckConnection()
        {
            // The coroutine runs on this object, so it stops if the object is destroyed or
            // deactivated.
            StartCoroutine(ConnectionChecker.CheckConnection());
        }

        /// <summary>
        /// The clock is updated before quest timers so they see the current time in the same frame.
        /// </summary>
        private void Update()
        {
            UpdateCurrentUnixTime();

            QuestController.UpdateQuestsTime();

            UpdateAction.SafeInvoke();

            UserData.purchaseData.CheckActiveData();
        }

        /// <summary>
        /// While the tutorial runs, neither the periodic save nor OnFixedUpdate subscribers run.
        /// </summary>
        private void FixedUpdate()
        {
            if (TutorialController.isTutorStarted)
                return;

            // With a 0.02 s fixed step the save fires after about 500 steps; the timer is reset to
            // zero, so any time past 10 s is dropped rather than carried over.
            saveTimer += Time.fixedDeltaTime;
            if (saveTimer > 10.0f)
            {
                saveTimer = 0.0f;
                UserData.SaveChangedData();
            }

            OnFixedUpdate.SafeInvoke();
        }

        /// <summary>
        /// On resume the clock is refreshed and offline production is checked again; nothing runs
        /// here on pause.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                UpdateCurrentUnixTime();

                StartOfflineProduces();
            }
        }

        /// <summary>
        /// Adds the seconds since the previous call to SecondsInGame; for example a previous value
        /// of 1000 and a new one of 1003 adds 3. The previous value is not reset on pause, so a
        /// resume also adds the time spent away.
        /// </summary>
        private void UpdateCurrentUnixTime()
        {
            var time = currentUnixTime;
            currentUnixTime = utils.ConvertToUnixTime(DateTime.Now);
            if (time > 0)
            {
                UserData.generalData.SecondsInGame += (currentUnixTime - time);
            }
        }


        /// <summary>
        /// Takes the player from the object pool at position (1,1,1) and replaces the stored
        /// reference before OnPlayerLoading is raised, so subscribers see the new player.
        /// </summary>
        public void InitPlayer()
        {
            var playerObject = ObjectPool.Instantiate(playerPrefab, Vector3.one, Quaternion.identity, false);
            player = playerObject.GetComponent<Player>();
            OnPlayerLoading.SafeInvoke();
        }

        public void SetCustomizationPlace(CustomizationPlace customizationPlace)
        {
            this.customizationPlace = customizationPlace;
        }

        public void OnNoInternetCallback()
        {
            WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData()
            {
                headerKey = "MessageBox_Header_NoInternet",
                bodyKey = "NO_INTERNET_CONNECTION"
            });
        }

        /// <summary>
        /// The design event carries the detail level read after GradeUp, so it reports the new
        /// level.
        /// </summary>
        public void GradeUpPlayer()
        {
            player.GradeUp(false);
            GAHelper.Instance.DesignEvent(new string[] { "GradePlayerDetails_id", player.DetailGrade.GetLevel().ToString() });
        }

        /// <summary>
        /// Reports the unit-capacity level after the grade-up, read through the static Player
        /// property.
        /// </summary>
        public void GradeUpUnitCounts()
        {
            player.GradeUpUnitCount(false);
            GAHelper.Instance.DesignEvent(new string[] { "GradeUnitsCapacity_id", Player.UnitsCounts.GetLevel().ToString() });
        }
        #endregion

        /// <summary>
        /// A pending location upgrade clears the flag and skips camera work once; otherwise, while
        /// bundles are loading, the current main camera is disabled and the path controller and
        /// bubble manager rebind their cameras.
        /// </summary>
        private void LoadUiScene()
        {
            if (isUpgradeLocation)
            {
                isUpgradeLocation = false;
                return;
            }

            if (isStartLoadingBundles)
            {
                Camera.main.gameObject.SetActive(false);
                ViewPathController.UpdateCamera();
                BubbleManager._instance.UpdateCameras();
            }
        }
    
        /// <summary>
        /// Groups objects by the scene they belong to, creating a list the first time a scene type
        /// is seen.
        /// </summary>
        public void RegisterSceneObject(GameObject gameObject, SceneType sceneType)
        {
            if (!sceneObjects.ContainsKey(sceneType))
                sceneObjects.Add(sceneType, new List<GameObject>());
            
            sceneObjects[sceneType].Add(gameObject);
        }
        
        public void ShowNotification(string token, object[] parameters = null)
        {
            NotificationController.instance.Show(token, parameters);
        }
        
        public void ToCustomiztionPlace()
        {
            ViewPathController.StartMovement(ViewPathType.ToCustomizePlace);
            
        }

        public void ToCollectionPlace()
        {
            ViewPathController.StartMovement(ViewPathType.CollectionPlace);
        }

        /// <summary>
        /// Relies on SetCustomizationPlace having run; the field is null until then.
        /// </summary>
        public void OpenPreviousPosition()
        {
            customizationPlace.ToPreviousPosition();
        }

        public void RotateLeftButtons()
        {
            RotateButtons.SafeInvoke();
        }

        /// <summary>
        /// Entry point once the UI scene is up; it marks the application as started and creates the
        /// controllers that depend on the UI.
        /// </summary>
        public void OnUISceneLoaded()
        {
            ConnectionChecker.Init();

            isStartApplication = true;
            // CHECK_AWARD is a one-shot flag: it is cleared before the dialog can show, so it is
            // consumed once whether or not the award was already taken.
            var checkReward = PlayerPrefs.GetInt(Constants.PrefNames.CHECK_AWARD, 0);

            if (checkReward > 0)
            {
                PlayerPrefs.SetInt(Constants.PrefNames.CHECK_AWARD, 0);
                if (!UserData.socialData.isGetAward)
                {
                    ShowRewardFBDialog();
                }
            }
            
            if (SocialHelper.Instance.IsLoggedIn())
            {
                // A missing COMPLETE_BLOCK_SHEME key reads as 0, so the social login is refreshed
                // unless the key has been set to a non-zero value.
                int checkCompliteSheme = PlayerPrefs.GetInt(Constants.PrefNames.COMPLETE_BLOCK_SHEME, 0);
                if (checkCompliteSheme == 0)
                {
                    ProfileController.RefreshSocialLogin();
                }
            }
          
            // These controllers are null until this point, so code that runs earlier cannot use
            // them.
            OfferController = new OfferController();
            InterstitialController = new InterstitialController();
            OnUISceneLoadedEvent.SafeInvoke();
            DailyBonusController = new DailyBonusController();
            pushManager = new PushManager();

            // Clears old and scheduled notifications now that the push manager exists.
            CheckPushManager();

            _versionController.StartCheckVersion();

            ProfileController.StartBeat();

            // The flag is also read by LoadUiScene; it is cleared here after the camera path
            // restarts, so later UI loads skip this step.
            if (isStartLoadingBundles)
            {
                ViewPathController.StartMovement(ViewPathController.GetCurrentViewPathType());
                isStartLoadingBundles = false;
            }
        }

        /// <summary>
        /// Push errors are logged and swallowed so UI startup and focus handling continue.
        /// </summary>
        private void CheckPushManager()
        {
            try
            {
                pushManager.CheckNotifications();
                pushManager.ClearNotifications();
                pushManager.ClearScheduledNotifications();
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("check push manager ex {0}", ex.Message);
            }
        }

        /// <summary>
        /// Does nothing before Awake has created the tutorial controller or while the tutorial
        /// runs, so focus loss during the tutorial does not save here.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if(TutorialController == null || TutorialController.isTutorStarted)
                return;
            
            if (focus)
            {
                if (pushManager != null)
                {
                    CheckPushManager();
                }
                if (IapManager != null)
                {
                    IapManager.ValidateOtherPurchases();
                }
                // Gaining focus refreshes the clock, so time away is added to SecondsInGame.
                UpdateCurrentUnixTime();
            }
            else
            {
                if (pushManager != null)
                {
                    pushManager.RestoreAllNotifications();
                }
                // Losing focus saves changed data right away instead of waiting for the ten-second
                // timer.
                UserData.SaveChangedData();
                
                ProfileController.OnQuitSave();
            }
        }

        private void OnApplicationQuit()
        {
			GAHelper.Instance.EndSession();

            // Lets the tutorial controller react to quitting after the analytics session is
            // closed.
            TutorialController.ApplicationQuit();
        }

        public int AndroidApiVersion { get { return androidApiVersion; } }
        public void OnSelectCar(int carId)
        {
            OnSelectCarFromCraftWindow.SafeInvoke(carId);
        }

        public void PlaySelectedAnimation()
        {
            OnPlaySelectedAnimation.SafeInvoke();
        }

        public void HideCraftPlaceholder()
        {
            OnHidePlaceHolder.SafeInvoke();
        }

        /// <summary>
        /// Arms a one-shot handler that finishes the reload once the location has loaded.
        /// </summary>
        public void ReloadGame()
        {
            LoadingScreen.instance.ReloadWithUserData();
            LocationController.OnLoadLocation += LocationControllerOnOnLoadLocation;
        }

        /// <summary>
        /// Removes itself first, then rebinds cameras, restarts the camera path and production, and
        /// signals OnStartApplication as a normal start does.
        /// </summary>
        private void LocationControllerOnOnLoadLocation()
        {
            LocationController.OnLoadLocation -= LocationControllerOnOnLoadLocation;
            ViewPathController.UpdateCamera();
            BubbleManager._instance.UpdateCameras();
            ViewPathController.StartMovement(ViewPathController.GetCurrentViewPathType());
            StartOfflineProduces();

            OnStartApplication.SafeInvoke();

        }

        public void ResetRotator()
        {
            OnRotatorReset.SafeInvoke();
        }

        public void LoginToSocial()
        {
            OnSocialLogin.SafeInvoke();
        }

        public void TouchInAction()
        {
            OnTouchAction.SafeInvoke();
        }

        /// <summary>
        /// The box has both buttons and unClosedBox set, so the player must choose OK (keep this
        /// login) or Cancel (log out).
        /// </summary>
        private void ShowSyncDialog()
        {
            ProfileController.SendAnalyticsEvent("ExistOtherUser");

            WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData()
            {
                needOKButton = true,
                needCancleButton = true,
                OnOKClick = OnOkSyncClick,
                OnCancelClick = OnCancelSyncClick,
                headerKey = "SESSION_TITLE",
                bodyKey = "SESSION_MESSAGE",
                textOK = "continue_button",
                textCancel = "cancel_button",
                unClosedBox = true
            });
        }

        private void ShowSyncDialogFromSubscribe()
        {
            OnUISceneLoadedEvent -= ShowSyncDialogFromSubscribe;
            ShowSyncDialog();
        }

        /// <summary>
        /// Without a WindowManager the dialog is deferred until the UI scene loads, through a
        /// handler that removes itself.
        /// </summary>
        public void TryShowSyncDialog()
        {
            if (WindowManager.Instance != null)
            {
                ShowSyncDialog();
            }
            else
            {
                OnUISceneLoadedEvent += ShowSyncDialogFromSubscribe;
            }
        }

        /// <summary>
        /// Accepting records the choice and refreshes the social login.
        /// </summary>
        private void OnOkSyncClick()
        {
            ProfileController.SendAnalyticsEvent("ThrowOtherUser");
            ProfileController.RefreshSocialLogin();
        }

        /// <summary>
        /// Declining records the choice and logs out of the social account.
        /// </summary>
        private void OnCancelSyncClick()
        {
            ProfileController.SendAnalyticsEvent("DontSync");
            SocialHelper.Instance.LogOut();
        }

        /// <summary>
        /// Set by OnDestroy so the next Awake replaces the stale instance and rebuilds the
        /// services.
        /// </summary>
        private static bool isRestart;
        
        /// <summary>
        /// Unloads bundles and destroys every root object except those whose names contain the
        /// listed markers, including this controller's own object, then loads the "TMP" scene.
        /// </summary>
        public void RESTART()
        {
            isStartApplication = false;
            resourceManager.UnloadAllBundles();
            var gameObjects = FindObjectsOfType<GameObject>();

            foreach (var gameObject in gameObjects)
            {
                // Child objects are skipped because they are destroyed with their root.
                if(gameObject.transform.parent != null)
                    continue;
                if (gameObject.name.Contains("[DOTween]"))
                    continue;
                if (gameObject.name.Contains("CrashlyticsInit"))
                    continue;
                if (gameObject.name.Contains("prime[31]"))
                    continue;
				if (gameObject.name.Contains("UnityFacebookSDKPlugin"))
					continue;

                Destroy(gameObject.gameObject);
            }

            SceneManager.LoadScene("TMP");
        }

        /// <summary>
        /// Tears down the singleton helpers and sets isRestart, which lets a new GameController in
        /// the next scene pass the check in Awake.
        /// </summary>
        private void OnDestroy()
        {
            ProfileController.OnShowRewardWindow -= ShowRewardFBDialog;
            TransitionManager.Instance.Destroy();
            WindowManager.Instance.Destroy();
            // Of the helpers here, only the loading screen is checked for null before it is
            // destroyed.
            if(LoadingScreen.instance != null)
                LoadingScreen.instance.Destroy();
            SoundsController.instance.Destroy();
            PerfomanceController.Instance.Destroy();
            GAHelper.Instance.Destroy();
            Locale.Locale.Instance.Destroy();
            Social.Social.Instance.Destroy();
            SocialHelper.Instance.Destroy();
            WebConfig.Instance.Destroy();
            NetworkHelper.Instance.Destroy();
            PaymentHelper.Instance.Destroy();

            AnalyticsController.Dispose();

            isRestart = true;
        }

        #region Facebook

        /// <summary>
        /// Shows the reward box only if the award is not yet taken; during the tutorial it waits
        /// for the step handler below.
        /// </summary>
        private void ShowRewardFBDialog()
        {
            if (!UserData.socialData.isGetAward)
            {
                if (!TutorialController.isTutorStarted)
                {
                    WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData()
                    {
                        headerKey = ConfigManager.SocialConfig.GET_REWARD_TITLE,
                        bodyKey = ConfigManager.SocialConfig.GET_REWARD_BODY,
                        bodyParams = new object[] { ConfigManager.SocialConfig.facebookAward.count },
                        needOKButton = true,
                        OnCloseClick = OnCloseFBRewardDialog,
                        customIconName = "SuccessLoginFB_icon",
                        needRewarContainer = true,
                        reward = ConfigManager.SocialConfig.facebookAward
                    });
                   
                }
                else
                {
                    TutorialController.OnNewStep += OnCheckAwardTutor;
                }
            }
        }

        /// <summary>
        /// Deferred form of the reward box, opened on the first null tutorial step; it unsubscribes
        /// first so it opens once.
        /// </summary>
        private void OnCheckAwardTutor(OneTutorialStep step, int index)
        {
            if (step == null)
            {
                TutorialController.OnNewStep -= OnCheckAwardTutor;
                WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData()
                {
                    headerKey = ConfigManager.SocialConfig.GET_REWARD_TITLE,
                    bodyKey = ConfigManager.SocialConfig.GET_REWARD_BODY,
                    bodyParams = new object[] { ConfigManager.SocialConfig.facebookAward.count },
                    needOKButton = true,
                    OnCloseClick = OnCloseFBRewardDialog,
                    customIconName = "SuccessLoginFB_icon",
                    needRewarContainer = true,
                    reward = ConfigManager.SocialConfig.facebookAward
                });
            }
        }

        /// <summary>
        /// The award is added to resources before isGetAward is set; closing this box is the only
        /// shown path that sets the flag, so the reward can be offered again until the box is
        /// closed.
        /// </summary>
        private void OnCloseFBRewardDialog()
        {
            ResourceController.AddResource(ConfigManager.SocialConfig.facebookAward);

            UserData.playerData.Invalidate();
            UserData.socialData.isGetAward = true;
            UserData.socialData.Invalidate();
        }
        #endregion

        #region PlayerStartLoading
        
        /// <summary>
        /// Cleared in Awake and consumed once by LoadUiScene, which then skips its camera work.
        /// </summary>
        [HideInInspector]
        public bool isUpgradeLocation;
        /// <summary>
        /// Read by LoadUiScene and OnUISceneLoaded; the latter clears it after restarting the
        /// camera path.
        /// </summary>
        [HideInInspector]
        public bool isStartLoadingBundles;
        private int androidApiVersion;
        public bool forceAppUpdate;
        /// <summary>
        /// False from Awake and RESTART until OnUISceneLoaded sets it.
        /// </summary>
        [HideInInspector]
        public bool isStartApplication;
        
        #endregion
        /// <summary>
        /// Seconds since the last periodic save, advanced only by FixedUpdate.
        /// </summary>
        private float saveTimer;
    }
}
