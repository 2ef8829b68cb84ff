/*
 * Turns player input into produced details. A tap adds the detail grade's value, after the tap
 * boost, to the base resource, and a held press adds the press-hold details once per interval
 * while the power-up stays active. Each production reaches OnClickedDetails, the quest controller
 * and the static OnEmitDetailCount. The tap rate over the last second drives custom item drops
 * into the inventory. The detail and unit-count grades are bought through the GradeUp methods, and
 * the tagged PlayerView supplies the tap colliders and the idle animator.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Controlls;
using Assets.Scripts.Game.Craft;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.Logic.PowerUps;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.Logic
{
    class Player : MonoBehaviour
    {
        private List<Collider> tapAreaColliders;

        private bool isHold;

        private float holdTimer;

        private PlayerSettings settings;

        private PlayerData data;

        private float tapSpeed;

        /// <summary>
        /// This is the fallback hold interval; it is replaced by the power-up's interval whenever a
        /// hold starts.
        /// </summary>
        private float holdMax = 0.5f;

        private List<OneCustomResourceDropParams> customResources;

        private TapSpeedCounter tapSpeedCounter = new TapSpeedCounter();

        public delegate void EmitDetailCount(int count);
        /// <summary>
        /// Static, so subscribers hear from every Player instance and must unsubscribe themselves.
        /// </summary>
        public static event EmitDetailCount OnEmitDetailCount;

        public event System.Action OnUnitCountUpgrade;

        private TapBoostPowerUp tapBoost;
        private PressHoldPowerUp pressHold;

        private GradeParam detailGrade;
        private GradeParam unitsCounts;

        public System.Action OnPlayerParamUpgrade;
        public System.Action<int> OnClickedDetails;

        void Awake()
        {
            settings = GameController.ConfigManager.PlayerSettings;
            data = GameController.UserData.playerData;

            GameController.InputController.OnProduceDown += OnDownCallback;
            GameController.InputController.OnProduceUp += OnUpCallback;
            GameController.InputController.OnProduceHold += OnHoldCallback;

            FillGradeDependencies();

            GameController.InputController.OnTapOnObject += TapOnObject;
            GameController.LocationController.OnLoadLocation += OnLoadLocationView;

            FindPlayerView();

            unitsCounts = new GradeParam(data.unitCountLevel, GradeLockType.PlayerUnitCount, settings.baseUnitCount, settings.unitsCount, ModifierId.UnitPerPlayerModifier);

            unitsCounts.GradeToLevel += UnitsCountsOnGradeToLevel;

            detailGrade = new GradeParam(data.currentGradeLevel, GradeLockType.PlayerDetailsGrade, settings.baseResPerClick.count, settings.details, ModifierId.DetailsPerPlayerModifier);

            detailGrade.GradeToLevel += DetailGradeOnGradeToLevel;

            GameController.instance.SendInitPlayerSignal();

            GameController.UserData.OnReloadUserData += UserDataOnOnReloadUserData;
        }

        /// <summary>
        /// A reload swaps in the new PlayerData and pushes its levels into both grade params. The
        /// drop table is not rebuilt here.
        /// </summary>
        private void UserDataOnOnReloadUserData()
        {
            data = GameController.UserData.playerData;

            unitsCounts.UpdateLevel(data.unitCountLevel);
            detailGrade.UpdateLevel(data.currentGradeLevel);
        }

        private void DetailGradeOnGradeToLevel(int count, bool free)
        {
            // Performs count single-level upgrades in turn, each charged separately unless free.
            // For example, with count 3 and money for only two, the third call opens the mini bank
            // and rolls back. One analytics event then reports the resulting level.
            for (int i = 0; i < count; i++)
            {
                GradeUp(free);
            }

            GameAnalytics.GAHelper.Instance.DesignEvent("GradePlayerDetails_id", DetailGrade.GetLevel().ToString());
        }

        private void UnitsCountsOnGradeToLevel(int count, bool free)
        {
            for (int i = 0; i < count; i++)
            {
                GradeUpUnitCount(free);
            }

            GameAnalytics.GAHelper.Instance.DesignEvent("GradeUnitsCapacity_id", UnitsCounts.GetLevel().ToString());
        }

        void OnDestroy()
        {
            // Stops the idle animation, detaches every subscription made in Awake, and unregisters
            // both grade params from the grade controller.
            isPlayingAnimation = false;
            GameController.LocationController.OnLoadLocation -= OnLoadLocationView;

            GameController.InputController.OnTapOnObject -= TapOnObject;
            GameController.InputController.OnProduceDown -= OnDownCallback;
            GameController.InputController.OnProduceUp -= OnUpCallback;
            GameController.InputController.OnProduceHold -= OnHoldCallback;

            detailGrade.GradeToLevel -= DetailGradeOnGradeToLevel;

            unitsCounts.GradeToLevel -= UnitsCountsOnGradeToLevel;
            GameController.UserData.OnReloadUserData -= UserDataOnOnReloadUserData;


            GameController.GradeController.UnregisterAffector(unitsCounts);
            GameController.GradeController.UnregisterAffector(detailGrade);
           

        }

        private void OnLoadLocationView()
        {
            FindPlayerView();
        }

        void Start()
        {
            // Fetched in Start, after every Awake has run. Both must be set before the first hold
            // or release is handled.
            tapBoost = (TapBoostPowerUp)GameController.PowerUpsController.GetPowerUpByType(PowerUpType.TapBoost);
            pressHold = (PressHoldPowerUp)GameController.PowerUpsController.GetPowerUpByType(PowerUpType.PressHold);
        }

        private Animator playerAnimator;

        private float currentAnimTime;

        private bool isPlayingAnimation;

        private void FindPlayerView()
        {

            // Needs one object tagged as player that carries a PlayerView. Re-run on each location
            // load to pick up that location's view, reset the idle timer and restart the
            // animation.
            var view = GameObject.FindWithTag(Constants.Tags.PLAYER);
            PlayerView playerView = view.GetComponent<PlayerView>();

            tapAreaColliders = playerView.TouchColliders;

            currentAnimTime = 0;

            playerAnimator = playerView.Animator;
            isPlayingAnimation = true;
        }

        private void FillGradeDependencies()
        {
            // The drop table follows the current detail grade level and is rebuilt after every
            // upgrade.
            customResources = settings.customResourceDrops.GetValueByGrade(data.currentGradeLevel, customResources);
        }

        private void TapOnObject(Collider obj, bool isForceTouch)
        {
            // Only taps on the view's own touch colliders open the player window.
            if (tapAreaColliders.Contains(obj))
            {
                WindowManager.Open(WindowId.PlayerWindow);
            }
        }

        void OnDownCallback()
        {
            isHold = false;
        }

        void OnHoldCallback()
        {
            isHold = true;
            // Starting the timer at the interval makes the first Update of a hold produce at once,
            // instead of waiting one full interval.
            holdTimer = holdMax = pressHold.GetInterval();
        }

        void OnUpCallback()
        {

            // Releasing after a hold produces nothing; only a press with no hold callback counts
            // as a tap.
            if (isHold == true)
            {
                isHold = false;
            }
            else
            {
                int increment = detailGrade.GetValue();

                increment = tapBoost.ProcessIncremet(increment);

                OnClickedDetails.SafeInvoke(increment);

                // Tap production goes to the resource type named in settings, using the amount
                // after tapBoost.
                GameController.ResourceController.AddResource(Settings.baseResPerClick.type, increment);
                object[] args = { false, increment };
                GameController.QuestController.CheckQuest(QuestTrigger.Resource, args);

                if (OnEmitDetailCount != null)
                {
                    OnEmitDetailCount(increment);
                }

                // Records the tap time so that Update can count the taps made in the last second.
                tapSpeedCounter.AddTap(Time.time);
            }
        }

        void Update()
        {
            if (isHold == true)
            {
                holdTimer += Time.deltaTime;
                // Subtracting holdMax instead of zeroing keeps the leftover time, so an interval
                // of 0.5 and a timer of 0.6 leave 0.1 toward the next drop. At most one drop
                // happens per frame.
                if (holdTimer >= holdMax && pressHold.IsActive() == true)
                {
                    holdTimer -= holdMax;

                    GameController.ResourceController.AddResource(Settings.baseResPerClick.type, pressHold.GetDetails());

                    OnClickedDetails.SafeInvoke(pressHold.GetDetails());

                    object[] args = { false, pressHold.GetDetails() };
                    GameController.QuestController.CheckQuest(QuestTrigger.Resource, args);

                    if (OnEmitDetailCount != null)
                    {
                        OnEmitDetailCount(pressHold.GetDetails());
                    }
                }
                else if (pressHold.IsActive() == false)
                {
                    // When the power-up ends, the hold is cancelled and later frames go back to
                    // tracking tap speed.
                    isHold = false;
                }
            }
            else
            {
                // Tap speed is refreshed only while not holding, so during a hold the last
                // measured rate stays in effect.
                tapSpeed = tapSpeedCounter.GetTapsByTime(Time.time - 1);
            }

            // Runs every frame, holding or not; each drop entry uses tapSpeed to decide whether it
            // drops an item now.
            UpdateCustomDrops();

            if (isPlayingAnimation)
            {
                currentAnimTime += Time.deltaTime;
                // Every idlePlayerTime seconds, the animator's anim float gets a new random value
                // between 0 and 1.
                if (currentAnimTime >= settings.idlePlayerTime)
                {
                    currentAnimTime = 0;
                    playerAnimator.SetFloat("anim", Random.Range(0f, 1f));
                }
            }
        }

        private void UpdateCustomDrops()
        {
            for (int i = 0; i < customResources.Count; i++)
            {
                OneCustomResourceDropParams item = customResources[i];
                bool isDrop = item.ProceedCurrentSpeed(tapSpeed);
                if (isDrop)
                {
                    GameController.Inventory.AddItem(item.ID, item.type);
                }
            }
        }

        public void GradeUp(bool free)
        {
            // The level is raised first so that the price looked up is for the level being bought.
            // From level 4, the price of level 5 is checked and paid; if it cannot be afforded,
            // the mini bank opens for that price and the level drops back to 4 with nothing else
            // changed.
            data.currentGradeLevel++;

            if (!free)
            {
                if (GameController.ResourceController.CanUseResource(settings.details.GetByGradeLevel(data.currentGradeLevel).gradePrice))
                {
                    GameController.ResourceController.UseResource(settings.details.GetByGradeLevel(data.currentGradeLevel).gradePrice);
                }
                else
                {
                    GameController.utils.ShowMiniBank(settings.details.GetByGradeLevel(data.currentGradeLevel).gradePrice, "PlayerDetailsGrade");
                    data.currentGradeLevel--;
                    return;
                }
            }


            // The data, the grade param and the drop table are updated before the grade controller
            // and the listeners are told.
            data.Invalidate();

            detailGrade.UpdateLevel(data.currentGradeLevel);

            FillGradeDependencies();

            GameController.GradeController.Invalidate();
           
            OnPlayerParamUpgrade.SafeInvoke();
        }

        public void GradeUpUnitCount(bool free)
        {
            // Follows the same charge-or-roll-back flow as GradeUp, priced from the unitsCount
            // table.
            data.unitCountLevel++;

            if (!free)
            {
                var resource = settings.unitsCount.GetByGradeLevel(data.unitCountLevel).gradePrice;
                if (GameController.ResourceController.CanUseResource(resource))
                {
                    GameController.ResourceController.UseResource(resource);
                }
                else
                {
                    GameController.utils.ShowMiniBank((resource), "PlayerUnitCountGrade");
                    data.unitCountLevel--;
                    return;
                }
            }

            data.Invalidate();

            unitsCounts.UpdateLevel(data.unitCountLevel);

            FillGradeDependencies();

            GameController.GradeController.Invalidate();

            // Unit-count upgrades raise OnUnitCountUpgrade before the general
            // OnPlayerParamUpgrade.
            OnUnitCountUpgrade.SafeInvoke();
            OnPlayerParamUpgrade.SafeInvoke();
        }

        public PlayerData Data
        {
            get
            {
                return data;
            }
        }


        public PlayerSettings Settings
        {
            get
            {
                return settings;
            }
        }

        public GradeParam DetailGrade
        {
            get { return detailGrade; }
        }

        public GradeParam UnitsCounts
        {
            get { return unitsCounts; }
        }

        /// <summary>
        /// Taps counted over the last second, as last refreshed by Update.
        /// </summary>
        public float TapSpeed
        {
            get
            {
                return tapSpeed;
            }
        }
    }
}
