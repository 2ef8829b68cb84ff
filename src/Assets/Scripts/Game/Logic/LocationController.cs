/*
 * Owns the location grade level: raising it, reporting it to quests, and keeping the location
 * notification toggle current. It also loads the 3D model for the current level from an asset
 * bundle. GradeLocation updates the saved level, the unit-count grade, analytics and sync, then
 * sets GameController's isUpgradeLocation and calls UpgradeLocation. Loading runs LoadVisualLevel,
 * then the bundle callback, then the model callback. Separately, LoadingController.Start calls
 * CallCompleteLoadingAction, which raises OnLoadLocation and refreshes cameras when
 * isUpgradeLocation was set.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Game.Logic {
    public class LocationController : MonoBehaviour {
		public delegate void LoadLocation();
		public delegate void StartLoading();
		
		public event LoadLocation OnLoadLocation;
		public event StartLoading OnStartLoading;
		public Action OnPinPoolGrade;
		
		public Action OnGradeLocation;

        private LocationData data;
        private LocationConfig config;
		private GradeParam countGrade;
        private GameObject currentLevelModel;

		void Start () {
            GameController.UserData.OnReloadUserData += UserDataOnOnReloadUserData;
            data = GameController.UserData.locationData;
            config = GameController.ConfigManager.LocationConfig;
			// Unit-count grade built from the saved level; it is kept in step with data.gradeLevel
			// on reload and on grading.
			countGrade = new GradeParam(data.gradeLevel, GradeLockType.Location, config.baseUnitCount, config.grades);
			// Registers this controller as the garageLevel quest blocker. The QuestType overload
			// is the one whose signature fits that functor.
			QuestController.blockerIntFunctors[QuestController.BlockerType.garageLevel] = GetGarageLevel;

			// The TypeResources parameter lets CheckUiNotification subscribe to OnResourceChanged.
			// It also runs once here to set the initial state.
			GameController.ResourceController.OnResourceChanged += CheckUiNotification;
			CheckUiNotification(TypeResources.Money);

		}

        /// <summary>
        /// Re-reads locationData after a reload, so the cached reference and countGrade follow the
        /// reloaded values.
        /// </summary>
        private void UserDataOnOnReloadUserData()
        {
            data = GameController.UserData.locationData;
			countGrade.UpdateLevel(data.gradeLevel);
			CheckUiNotification(TypeResources.Money);
        }

		/// <summary>
		/// At or above the general max location level the toggle is turned off. Below it the toggle
		/// ends up on, because checkLocks starts true and nothing in the method sets either flag to
		/// false.
		/// </summary>
		public void CheckUiNotification(TypeResources resource = TypeResources.Money) {

			if (data.gradeLevel >= GameController.ConfigManager.GeneralSettings.maxLocationLevel) {
				GameController.UiNotificationManager.SetNotificationToggle("location", false);
				return;
			}

			bool checkMoney = false;
			bool checkLocks = true;

			List<IGradeAffector> locks = GetLockAffectors(data.gradeLevel + 1);

			if (locks != null) {
				for (int i = 0; i < locks.Count; i++) {

				}
			}

			bool toggle = checkMoney || checkLocks;

			GameController.UiNotificationManager.SetNotificationToggle("location", toggle);
		}

		public int GetGarageLevel(QuestType type)
		{
			return Data.gradeLevel;
		}

		public int GetGarageLevel()
		{
			return Data.gradeLevel;
		}

		public LocationData Data {
			get { return data; }
		}

        public LocationConfig Config {
            get { return config; }
		}

		public GradeParam CountGrade {
			get { return countGrade; }
		}

		/// <summary>
		/// Does nothing at the max grade. Otherwise the stored level is incremented and re-read
		/// before countGrade and the car tier are updated. isUpgradeLocation is set before
		/// UpgradeLocation so that CompleteGetBundleAction later refreshes cameras.
		/// </summary>
		public void GradeLocation() {
			if (data.gradeLevel < config.grades.GetMaxGrade()) {
				GameController.UserData.locationData.gradeLevel++;
				data = GameController.UserData.locationData;
				CountGrade.UpdateLevel(data.gradeLevel);
				GameController.CarCraftController.GradeAvailableTier(true);


				GameController.UserData.locationData.Invalidate();
				OnGradeLocation.SafeInvoke();
				CheckUiNotification();
				GAHelper.Instance.DesignEvent(new string[] { "GradeLocation_id", data.gradeLevel.ToString() });
				GameController.AnalyticsController.SendMaliStoneEvent(data.gradeLevel);
				
				GameController.instance.isUpgradeLocation = true;
				GameController.instance.UpgradeLocation();
                GameController.ProfileController.ForceSync();
            }
		}

		/// <summary>
		/// Flags asset loading in saved data and moves the loading screen into the UI scene, so it
		/// survives the unload of MainScene. It then starts the loading sequence and unloads
		/// MainScene.
		/// </summary>
		public void LoadNewLevel() {
			GameController.UserData.assetsData.isLoadingAssets = true;
			GameController.UserData.assetsData.Invalidate();


			Scene sceneUI = SceneManager.GetSceneByName("UI");
			SceneManager.MoveGameObjectToScene(LoadingScreen.instance.GetGameObject(), sceneUI);
			LoadingScreen.instance.LoadingAndGrade();

			Scene sceneMainScene = SceneManager.GetSceneByName("MainScene");
			SceneManager.UnloadScene(sceneMainScene);
		}

		/// <summary>
		/// MainScene is made active so the level instantiated later lands in it. The bundle name is
		/// LEVEL followed by the current grade level, so level 3 gives LEVEL + "3". The same name
		/// is used for the asset and for unloading.
		/// </summary>
		public void LoadVisualLevel() {
			if (OnStartLoading != null)
				OnStartLoading();

			Scene scene = SceneManager.GetSceneByName("MainScene");
			
			SceneManager.SetActiveScene(scene);

			string name = Constants.ResourceName.LEVEL + GameController.UserData.locationData.gradeLevel;
			GameController.ResourceManager.LoadBundle(name, OnCompleteLoadLevelBundle);
		}

		/// <summary>
		/// On success the previous model is destroyed before the new one is requested. A failed
		/// bundle load throws.
		/// </summary>
		void OnCompleteLoadLevelBundle(bool result, string bName) {
			if (result) {
				if (currentLevelModel != null) {
					Destroy(currentLevelModel);
				}
				string name = Constants.ResourceName.LEVEL + GameController.UserData.locationData.gradeLevel;
				GameController.ResourceManager.GetAsyncResource<GameObject>(name, name, OnCompleteLoadLevelModel);
			} else {
                throw new System.Exception("Error load levels bundle");
			}
		}

		/// <summary>
		/// If the asset is null, no model is created and the bundle stays loaded.
		/// </summary>
		void OnCompleteLoadLevelModel(GameObject level) {
			if (level != null) {
				currentLevelModel = Instantiate(level);
				currentLevelModel.transform.rotation = Quaternion.identity;
				string name = Constants.ResourceName.LEVEL + GameController.UserData.locationData.gradeLevel;
				GameController.ResourceManager.UnloadBundle(name);
			}
		}

		public void CallCompleteLoadingAction() {
			CompleteGetBundleAction();
		}

		/// <summary>
		/// Nothing happens when no handler is subscribed. The upgrade flag is read before the
		/// handlers run, so the camera refresh follows its value at entry.
		/// </summary>
		void CompleteGetBundleAction() {

			if (OnLoadLocation != null) {
				var isChangeLocation = GameController.instance.isUpgradeLocation;
				OnLoadLocation();
				if (isChangeLocation) {
					GameController.ViewPathController.UpdateCamera();
					Scripts.UI.BubbleManager.BubbleManager._instance.UpdateCameras();
					GameController.ViewPathController.StartMovement(GameController.ViewPathController.GetCurrentViewPathType(), false);
				}
			}
		}

		/// <summary>
		/// At max grade locks stays null whatever level is passed, and null is handed on to
		/// GetAffectorsByLocks.
		/// </summary>
		public List<IGradeAffector> GetLockAffectors(int level) {
			List<OneGradeLock> locks = null;
			if (data.gradeLevel < config.grades.GetMaxGrade()) {
				locks = config.grades.GetByGradeLevel(level).locks;
			}


			return GameController.GradeController.GetAffectorsByLocks(locks);
		}

		/// <summary>
		/// Returns the first lock of the given type at that level, or null above max grade or when
		/// there is no such lock.
		/// </summary>
		public OneGradeLock GetLock(int level, GradeLockType type) {
			if (level > Config.grades.GetMaxGrade())
				return null;
			List<OneGradeLock> locks = config.grades.GetByGradeLevel(level).locks;
			if (locks != null) {
				for (int i = 0; i < locks.Count; i++) {
					if (locks[i].type == type) {
						return locks[i];
					}
				}
			}

			return null;
		}

		public bool CanGrade() {
			return data.gradeLevel < config.grades.GetMaxGrade();
		}

        private void OnDestroy() {
            GameController.ResourceController.OnResourceChanged -= CheckUiNotification;
            GameController.UserData.OnReloadUserData -= UserDataOnOnReloadUserData;
        }
    }
}
