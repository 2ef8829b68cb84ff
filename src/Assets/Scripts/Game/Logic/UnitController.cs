/*
 * Tracks every configured unit and the hired subset, building one UnitGradableData and one Unit
 * for each entry in the unit settings. It keeps the scene's workplace objects in step with those
 * hires. Init must run first: it subscribes to user-data reloads, location loads, producer
 * completion and player and grade events, and registers the quest counters. On a location load the
 * tagged workplaces are collected and each is bound to the hired unit with the same workplace ID;
 * player loading and grade changes then lock or unlock them by the player's unit count. Offline
 * production is added to a pending count and offered once in a reward message box after a short
 * delay. Hiring pays the price or uses a free activity, saves the unit and raises
 * OnUnitStateChanged so the target workplace shows its model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    internal class UnitController : MonoBehaviour
    {
        UnitsSettings unitsSettings;

        UnitsData unitsData;

        /// <summary>
        /// Units hired while this session runs are added here as new Unit objects built by
        /// HireUnitOnWorkplace and are not also added to Units, so a unit's entry here can be a
        /// different object from its entry in Units.
        /// </summary>
        public List<Unit> HiredUnits;

        /// <summary>
        /// Holds one Unit per UnitParams entry, hired or not, in config order; GetUnitById searches
        /// this list, not HiredUnits.
        /// </summary>
        public List<Unit> Units;

        /// <summary>
        /// Invoked by UpgradeUnit with the unit ID and the produced-resource level after the
        /// upgrade; it is a plain delegate field, not an event.
        /// </summary>
        public Action<int, int> OnCustomUnitGrade;
        /// <summary>
        /// Raised by HireUnitOnWorkplace with the new unit and its workplace ID; each UnitWorkplace
        /// ignores calls whose ID is not its own.
        /// </summary>
        public event Action<Unit, int> OnUnitStateChanged;
        public event Action<int> OnUnitUpgrade;

        /// <summary>
        /// One entry per UnitParams entry, in the same order as Units; hiring looks its entry up by
        /// unit ID.
        /// </summary>
        public List<UnitGradableData> GradableDatas;

        /// <summary>
        /// Refilled on every location load by InitUnitWorkPlaces, so it only holds workplaces from
        /// the current scene.
        /// </summary>
        private List<UnitWorkplace> workPlaces;

        /// <summary>
        /// Seconds still to wait, once offline production is pending, before the reward box may
        /// open; OnMessageBoxOfflineOK sets it back to 3.
        /// </summary>
        private float timer = 3;

        /// <summary>
        /// Init adds CheckUiNotification to this delegate, so invoking it refreshes the "units"
        /// notification toggle.
        /// </summary>
        public Action TryToPaySalary;
        /// <summary>
        /// Details produced offline that have not been granted yet; wasShown stops Update from
        /// opening a second box while one is waiting for OK.
        /// </summary>
        int resCount = 0;
        bool wasShown = false;

        /// <summary>
        /// Must run once before any other member is used, because it creates all the lists; a unit
        /// whose saved data says hired goes into both HiredUnits and Units.
        /// </summary>
        public void Init()
        {
            GameController.UserData.OnReloadUserData += OnReloadUserDataCallback;
            workPlaces = new List<UnitWorkplace>();

            unitsData = GameController.UserData.unitsData;
            unitsSettings = GameController.ConfigManager.UnitsSettings;

            GradableDatas = new List<UnitGradableData>();
            HiredUnits = new List<Unit>();
            Units = new List<Unit>();

            foreach (var unitParam in unitsSettings.UnitParams)
            {
                var gradableData = new UnitGradableData(unitParam);
                GradableDatas.Add(gradableData);
                Unit unit = new Unit();
                unit.InitUnit(gradableData, true);
                if (gradableData.UnitData.IsHired)
                {
                    HiredUnits.Add(unit);
                }
                Units.Add(unit);
            }
            GameController.LocationController.OnLoadLocation += OnLoadScene;
            TryToPaySalary += CheckUiNotification;
            // Lets the quest system query the hired-unit count and the summed production without a
            // direct reference to this controller.
            QuestController.blockerIntFunctors[QuestController.BlockerType.unitsCount] = GetUnitsCount;
            QuestController.blockerFloatFunctors[QuestController.BlockerType.unitsPerfomansePerSec] = GetUnitsPerfomansePerSec;
            GameController.produceController.AllProducersCompleteEvent += OnAllProducersComplete;
            GameController.instance.OnPlayerLoading += OnCompleteInitPlayer;
            GameController.GradeController.GradeComponentStateChanged += OnCompleteInitPlayer;
        }

        /// <summary>
        /// Shared handler for player loading and grade-component changes, since either can change
        /// the allowed unit count.
        /// </summary>
        private void OnCompleteInitPlayer()
        {
            CheckWorkPlacesState();
        }

        /// <summary>
        /// A workplace is unlocked when its ID is below the player's unit count. For example, a
        /// count of 3 unlocks IDs 0, 1 and 2 and locks ID 3 and above.
        /// </summary>
        private void CheckWorkPlacesState()
        {
            var unitCount = GameController.Player.UnitsCounts.GetValue();
            for (int n = 0; n < workPlaces.Count; n++)
            {
                if (workPlaces[n].ID < unitCount)
                {
                    workPlaces[n].UnLockWorkplace();
                }
                else
                {
                    workPlaces[n].LockWorkplace();
                }
            }
        }

        /// <summary>
        /// Takes the static background count and clears it at once, so a second completion event
        /// cannot count the same production twice.
        /// </summary>
        private void OnAllProducersComplete()
        {
            var finalCount = 0;

            finalCount = Unit.backgroundProduceCount;
            Unit.backgroundProduceCount = 0;

            if (finalCount == 0)
                return;

            // The location grade level is 1-based, while the per-garage cap table is indexed from
            // 0.
            var currentLocationLevel = GameController.UserData.locationData.gradeLevel - 1;

            var maxPutBlocks = unitsSettings.unitsOfflineParams.maxOfflineDetailsPerGarage[currentLocationLevel];

            // Above the cap the result is the cap times (1 + a random correction), so it can land
            // above or below the cap. For example, with a cap of 100 and a random value of 0.05,
            // FloorToInt(105) gives 105.
            if (finalCount > maxPutBlocks)
            {
                var minCorrection = unitsSettings.unitsOfflineParams.minRandomCorrection;
                var maxCorrection = unitsSettings.unitsOfflineParams.maxRandomCorrection;

                finalCount = Mathf.FloorToInt(maxPutBlocks * (1 + UnityEngine.Random.Range(minCorrection, maxCorrection)));

            }
            // Adds to any amount still pending, so several completions before the player presses
            // OK are granted together.
            resCount += finalCount;
        }

        /// <summary>
        /// Destroys the current units, rebuilds every list from the reloaded user data using the
        /// settings read in Init, and drops any offline reward not yet granted.
        /// </summary>
        private void OnReloadUserDataCallback()
        {
            foreach (var unit in Units)
            {
                unit.Destroy();
            }

            HiredUnits = new List<Unit>();
            Units = new List<Unit>();

            unitsData = GameController.UserData.unitsData;

            GradableDatas = new List<UnitGradableData>();

            foreach (var unitParam in unitsSettings.UnitParams)
            {
                var gradableData = new UnitGradableData(unitParam);
                GradableDatas.Add(gradableData);
                Unit unit = new Unit();
                unit.InitUnit(gradableData, true);
                if (gradableData.UnitData.IsHired)
                {
                    HiredUnits.Add(unit);
                }
                Units.Add(unit);
            }
            resCount = 0;
        }

        /// <summary>
        /// Acts only when the camera path type is ToUnit; it then refreshes the notification and
        /// removes itself from OnTransitionEnd, so it runs once per subscription.
        /// </summary>
        private void CheckNotificationAfterUnitFire(CameraController.ViewPathType type)
        {
            if (type == CameraController.ViewPathType.ToUnit)
            {
                CheckUiNotification();
                GameController.ViewPathController.OnTransitionEnd -= CheckNotificationAfterUnitFire;
            }
        }

        /// <summary>
        /// The toggle is on when at least one hired unit has isSalatyDelay set.
        /// </summary>
        private void CheckUiNotification()
        {
            bool value = false;
            for (int i = 0; i < HiredUnits.Count; i++)
            {
                value = value || HiredUnits[i].isSalatyDelay;
            }

            GameController.UiNotificationManager.SetNotificationToggle("units", value);
        }


        /// <summary>
        /// The quest type is ignored; the result is the hired count.
        /// </summary>
        public int GetUnitsCount(QuestType type)
        {
            return HiredUnits.Count;
        }

        /// <summary>
        /// Sums the current produced-resource value of each hired unit, reading the list through
        /// GameController.UnitController.
        /// </summary>
        public float GetUnitsPerfomansePerSec(QuestType type)
        {
            var result = 0f;
            foreach (var hireUnit in GameController.UnitController.HiredUnits)
            {
                result += hireUnit.GradableData.producedResource.GetValue();
            }
            return result;
        }

        /// <summary>
        /// Removes the handlers that Init added to the other controllers' events.
        /// </summary>
        private void OnDestroy()
        {
            GameController.LocationController.OnLoadLocation -= OnLoadScene;
            GameController.UserData.OnReloadUserData -= OnReloadUserDataCallback;
            GameController.instance.OnPlayerLoading -= OnCompleteInitPlayer;
            GameController.GradeController.GradeComponentStateChanged -= OnCompleteInitPlayer;
            GameController.produceController.AllProducersCompleteEvent -= OnAllProducersComplete;
        }

        private void OnLoadScene()
        {
            InitUnitWorkPlaces();
        }

        /// <summary>
        /// Objects carrying the tag but no UnitWorkplace component are skipped. A workplace with no
        /// hired unit on its ID is initialised with null and shows as empty.
        /// </summary>
        private void InitUnitWorkPlaces()
        {
            GameObject[] objects = GameObject.FindGameObjectsWithTag(Constants.Tags.UNIT_WORK_PLACES);
            workPlaces.Clear();
            for (int i = 0; i < objects.Length; i++)
            {
                var workplace = objects[i].GetComponent<UnitWorkplace>();
                if (workplace != null)
                {
                    var unit = HiredUnits.FirstOrDefault(oneUnit => oneUnit.workplaceID == workplace.ID);
                    workplace.Init(unit);
                    workPlaces.Add(workplace);
                    // Production effects for the unit start from this workplace's emitter point.
                    if (unit != null)
                        unit.EmitterPosition = workplace.PointEmitter;
                }
            }
        }

        /// <summary>
        /// The unit argument is not used; the store window always opens on tab 1.
        /// </summary>
        public void ShowUnitWindow(Unit unit)
        {
            WindowManager.Open(WindowId.UnitStoreWindow, new UnitStoreWindowData() { tabNum = 1 });
        }


        /// <summary>
        /// Takes the smaller of the player's unit count and the location grade count, raises it to
        /// at least the hired count, then walks the running sums of workplaceCountOnScreen and
        /// returns the first index whose sum covers it. For example, with [4,4,6] and a count of 6,
        /// the sums are 4 (not enough) and then 8, so it returns 1. A count above the total returns
        /// the last index.
        /// </summary>
        public int GetUnitLocationLevel()
        {

            int unitCount = Mathf.Min(GameController.Player.UnitsCounts.GetValue(), GameController.LocationController.CountGrade.GetValue());
            unitCount = Mathf.Max(unitCount, GameController.UserData.unitsData.HiredUnitCount());

            int sum = 0;
            for (int i = 0; i < GameController.ConfigManager.GeneralSettings.workplaceCountOnScreen.Count; i++)
            {
                sum += GameController.ConfigManager.GeneralSettings.workplaceCountOnScreen[i];
                if (unitCount <= sum)
                {
                    return i;
                }
            }

            return GameController.ConfigManager.GeneralSettings.workplaceCountOnScreen.Count - 1;
        }

        /// <summary>
        /// The offline reward box opens only after the delay has run out, and only while no modal
        /// window is open and no tutorial is running; otherwise it is retried on later frames.
        /// </summary>
        private void Update()
        {
            if (resCount > 0)
            {
                if (timer > 0)
                {
                    timer -= Time.deltaTime;
                }
                else
                {
                    if (!wasShown && WindowManager.Instance != null && !WindowManager.Instance.IsOpenModalWindow() && !GameController.TutorialController.isTutorStarted)
                    {
                        // Set before opening the box so later frames do not open it again while it
                        // is on screen.
                        wasShown = true;
                        MessageBoxWindowData messageBoxWindowData = new MessageBoxWindowData()
                        {
                            headerKey = "MessageBox_UNITS_OFFLNE_HEADER",
                            bodyKey = "MessageBox_UNITS_OFFLNE_BODY",
                            needOKButton = true,
                            needRewarContainer = true,
                            OnCloseClick = OnMessageBoxOfflineOK,
                            reward = new UseResource() { type = TypeResources.Details, count = resCount },
                            customIconName = "UnitProduceOffline_icon"
                        };

                        WindowManager.Open(WindowId.MessageBox, messageBoxWindowData);
                    }
                }
            }

            // Hired units are ticked every frame with the current Unix time, whatever the state of
            // the reward box.
            for (int i = 0; i < HiredUnits.Count; i++)
            {
                HiredUnits[i].Update(GameController.CurrentUnixTime, false, true);
            }
        }

        /// <summary>
        /// Grants the pending details and resets the count, the timer and the flag, so the next
        /// batch waits the full 3 seconds again.
        /// </summary>
        private void OnMessageBoxOfflineOK()
        {
            GameController.ResourceController.AddResource(TypeResources.Details, resCount);
            resCount = 0;
            timer = 3;
            wasShown = false;
        }

        /// <summary>
        /// Starts from workplace IDs 0 to 14, removes the IDs that hired units occupy, and keeps
        /// only as many as the free capacity allows, where capacity is the smaller of the player's
        /// unit count and the location grade count. For example, with a capacity of 5 and units on
        /// 0 and 3, it returns [1,2,4]. A capacity at or below the hired count gives an empty list.
        /// </summary>
        public List<int> GetEmptyWorplaces()
        {
            var result = new List<int>();

            int unitCount = Mathf.Min(GameController.Player.UnitsCounts.GetValue(), GameController.LocationController.CountGrade.GetValue()) - GameController.UnitController.HiredUnits.Count;

            for (int i = 0; i < 15; i++)
            {
                result.Add(i);
            }

            for (int i = 0; i < HiredUnits.Count; i++)
            {
                result.Remove(HiredUnits[i].workplaceID);
            }

            return result.Take(unitCount).ToList();
        }

        /// <summary>
        /// Only hired units' workplace IDs are checked; locking is not considered.
        /// </summary>
        public bool IsWorkplaceFree(int workplaceID)
        {
            for (int i = 0; i < HiredUnits.Count; i++)
            {
                if (HiredUnits[i].workplaceID == workplaceID)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up the price of the next produced-resource level and returns without doing
        /// anything when that level is above the maximum or the price cannot be paid. Otherwise it
        /// upgrades the unit, notifies listeners and then charges.
        /// </summary>
        public void UpgradeUnit(Unit unit)
        {
            var resource = unit.UnitParam.producedResource.GetByGradeLevel(unit.UnitData.resourceLevel + 1).gradePrice;

            if (unit.UnitData.resourceLevel + 1 > unit.UnitParam.producedResource.GetMaxGrade() ||
                !GameController.ResourceController.CanUseResource(resource))
                return;

            unit.Upgrade();

            OnCustomUnitGrade.Invoke(unit.ID, unit.GradableData.producedResource.GetLevel());

            GameController.ResourceController.UseResource(unit.UnitParam.producedResource.GetByGradeLevel(unit.UnitData.resourceLevel).gradePrice);
            OnUnitUpgrade?.Invoke(unit.ID);
        }

        /// <summary>
        /// Raises the saved level first and then upgrades the unit model found in Units; the ID
        /// must belong to a configured unit, or GetUnitById returns null.
        /// </summary>
        public void UpgradeResourceParam(int id)
        {
            unitsData.UpgradeResoursProduces(id);

            //Upgrade unitModel
            GetUnitById(id).Upgrade();
        }

        public void UpgradeBillingTimeParam(int id)
        {
            unitsData.UpgradeBillingTime(id);

            //Upgrade unitModel
            GetUnitById(id).Upgrade();
        }

        /// <summary>
        /// Linear search by ID that returns null when nothing matches; the hire-related methods
        /// below use the result directly, so their IDs must exist in the settings.
        /// </summary>
        public OneUnitParams GetUnitParamById(int id)
        {
            for (int i = 0; i < unitsSettings.UnitParams.Count; i++)
            {
                if (unitsSettings.UnitParams[i].ID == id)
                {
                    return unitsSettings.UnitParams[i];
                }
            }
            return null;
        }

        public Unit GetUnitById(int unitId)
        {
            for (int i = 0; i < Units.Count; i++)
            {
                if (Units[i].ID == unitId)
                {
                    return Units[i];
                }
            }
            return null;
        }

        public OneUnitData GetUnitDataByID(int id)
        {
            return unitsData.GetUnitData(id);
        }

        /// <summary>
        /// Reads the saved flag and returns false for an ID that has no saved entry.
        /// </summary>
        public bool IsUnitHired(int unitId)
        {
            for (int i = 0; i < unitsData.allUnits.Count; i++)
            {
                if (unitsData.allUnits[i].Id == unitId)
                {
                    return unitsData.allUnits[i].IsHired;
                }
            }

            return false;
        }

        /// <summary>
        /// For example, a unit count of 4 and a grade count of 6 give a capacity of 4, so this
        /// stays true while fewer than 4 units are hired.
        /// </summary>
        public bool IsEnoughWorkplace()
        {
            int maxWorkPlaceCount = Mathf.Min(GameController.Player.UnitsCounts.GetValue(), GameController.LocationController.CountGrade.GetValue());
            return unitsData.HiredUnitCount() < maxWorkPlaceCount;
        }

        /// <summary>
        /// A unit with no HireLockParam is always available to hire; otherwise the grade controller
        /// decides.
        /// </summary>
        public bool IsUnitUnlockForHire(int unitId)
        {
            var plugin = GetUnitParamById(unitId);
            if (plugin.HireLockParam != null)
            {
                return GameController.GradeController.IsUnlock(plugin.HireLockParam);
            }

            return true;
        }

        /// <summary>
        /// The list holds zero or one lock.
        /// </summary>
        public List<OneGradeLock> GetHireLockFromId(int unitId)
        {
            var plugin = GetUnitParamById(unitId);
            var result = new List<OneGradeLock>();
            if (plugin.HireLockParam != null)
            {
                result.Add(plugin.HireLockParam);
            }
            return result;
        }

        public bool IsEnoughMoneyForHire(int unitId)
        {
            var plugin = GetUnitParamById(unitId);
            return GameController.ResourceController.CanUseResource(plugin.hirePrice);
        }

        /// <summary>
        /// A negative workplaceId means "use the first free workplace". If none is free, a message
        /// box opens and nothing is charged or saved.
        /// </summary>
        public void HireUnitOnWorkplace(int id, int workplaceId)
        {
            if (workplaceId < 0)
            {
                var workplaces = GetEmptyWorplaces();

                if (workplaces.Count == 0)
                {
                    MessageBoxWindowData messageBoxWindowData;
                    //need upgrade plugin grade level
                    if (GameController.Player.UnitsCounts.GetValue() < GameController.LocationController.CountGrade.GetValue())
                    {
                        messageBoxWindowData = new MessageBoxWindowData()
                        {
                            headerKey = "MessageBox_Header_NoPlaceForUnit",
                            bodyKey = "NO_FREE_UNIT_WORKPLACES_GRADE",
                            needOKButton = true,
                            needMoneyButton = false,
                            needCancleButton = false,
                            customIconName = "NoUnitPlaces_icon",
                        };
                    }
                    //need upgrade location
                    else
                    {
                        messageBoxWindowData = new MessageBoxWindowData()
                        {
                            headerKey = "MessageBox_Header_NoPlaceForUnit",
                            bodyKey = "NO_FREE_UNIT_WORKPLACES_LOCATION",
                            needOKButton = true,
                            needMoneyButton = false,
                            needCancleButton = false,
                            customIconName = "NoUnitPlacesLocation_icon",
                        };
                    }

                    WindowManager.Open(WindowId.MessageBox, messageBoxWindowData);
                    return;
                }
                workplaceId = workplaces[0];
            }

            var unitParam = GetUnitParamById(id);

            // A free hire sets the price count to 0, which skips payment; the free use is only
            // consumed after the payment step has passed.
            var needFreeHire = GameController.FreeActivitiesController.IsFree(FreeActivityType.UnitHire, id);

            var resource = new UseResource()
            {
                count = needFreeHire ? 0 : unitParam.hirePrice.count,
                type = unitParam.hirePrice.type
            };

            if (resource.count > 0)
            {
                if (GameController.ResourceController.CanUseResource(resource))
                {
                    GameController.ResourceController.UseResource(resource);
                }
                else
                {
                    // When the price cannot be paid, the mini bank opens and the hire stops before
                    // any state changes.
                    GameController.utils.ShowMiniBank(resource, "GradeManager", false, null);
                    return;
                }
            }

            if (needFreeHire)
                GameController.FreeActivitiesController.UseForFree(FreeActivityType.UnitHire, id);

            var hiredUnit = new Unit();
            unitsData.AddHiredUnit(id);

            var gradableData = GradableDatas.FirstOrDefault(d => d.ID == id);
            // The workplace ID is written into the shared saved unit data before InitUnit reads
            // it.
            gradableData.UnitData.workplaceID = workplaceId;

            hiredUnit.InitUnit(gradableData, false);

            var workplace = GetWorkPlaceWithID(workplaceId);
            if (workplace != null)
                hiredUnit.EmitterPosition = workplace.PointEmitter;

            GAHelper.Instance.DesignEvent(new string[] { "HireUnit", "unit_" + hiredUnit.ID });

            HiredUnits.Add(hiredUnit);
            // This lets the workplace with the same ID load and show the unit's model.
            OnUnitStateChanged?.Invoke(hiredUnit, workplaceId);

            // The hire sound and congratulation window are left out while a tutorial is running.
            if (!GameController.TutorialController.isTutorStarted)
            {

                SoundsController.instance.PlaySound(SoundEvent.hireUnit);
                WindowManager.Open(WindowId.CongratulationWindow, new CongratulationWindowData() { Type = CongratulationWindowType.HiredUnit, parameters = new object[] { gradableData.UnitParam.GetName() } });
            }
        }

        /// <summary>
        /// Returns null when no workplace with that ID exists in the current location.
        /// </summary>
        public UnitWorkplace GetWorkPlaceWithID(int workplaceId)
        {
            for (int i = 0; i < workPlaces.Count; i++)
            {
                if (workPlaces[i].ID == workplaceId)
                {
                    return workPlaces[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first hired unit with a salary delay, or null when none has one.
        /// </summary>
        public Unit GetWithoutSalaryUnit()
        {
            for (int i = 0; i < HiredUnits.Count; i++)
            {
                if (HiredUnits[i].isSalatyDelay)
                {
                    return HiredUnits[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Stops at the first workplace whose bound unit has the same ID.
        /// </summary>
        public void StopWorkPlaceAnimation(Unit unit)
        {
            for (int i = 0; i < workPlaces.Count; i++)
            {
                if (workPlaces[i].Unit != null && workPlaces[i].Unit.ID == unit.ID)
                {
                    workPlaces[i].StopWorkPlaceAnimation();
                    break;
                }
            }
        }

        /// <summary>
        /// Like StopWorkPlaceAnimation, it matches by unit ID, so any Unit object with that ID
        /// finds the workplace.
        /// </summary>
        public void PlayWorkPlaceAnimation(Unit unit)
        {
            for (int i = 0; i < workPlaces.Count; i++)
            {
                if (workPlaces[i].Unit != null && workPlaces[i].Unit.ID == unit.ID)
                {
                    workPlaces[i].PlayWorkPlaceAnimation();
                    break;
                }
            }
        }

    }
}
