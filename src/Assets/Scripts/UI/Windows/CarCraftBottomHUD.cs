/*
 * Drives the bottom HUD of the crafting view for one selected craft slot. Depending on the slot's
 * craft data and the current Unix time, it shows no panel, a progress panel with a countdown and
 * skip price, or a ready panel. Right-HUD clicks, tier changes and window creation all go through
 * FillData, which picks the panel and records the chosen state in lastState. Update runs every
 * frame and calls FillData again whenever the slot's live state no longer matches lastState, and
 * it ends a finished craft. The customize event sets toCustomize, which freezes FillData and
 * Update until the next CreateWindow clears it.
 */
namespace Assets.Scripts.UI.Windows
{
    using System;
    using Assets.Scripts.Game.CameraController;
    using Assets.Scripts.Game.Configs;
    using Assets.Scripts.Game.Configs.Craft;
    using Assets.Scripts.Game.Locale;
    using Assets.Scripts.Game.Logic;
    using Assets.Scripts.Game.UserData.Craft;
    using Assets.Scripts.Game.UserResources;
    using Assets.Scripts.GameAnalytics;
    using Assets.Scripts.UI.Components;
    using Assets.Scripts.UI.WindowManager;
    using UnityEngine;
    using UnityEngine.UI;

    internal class CarCraftBottomHUD : BaseWindow
    {
        /// <summary>
        /// Craft means the timer is still running, Ready means the target time has been reached,
        /// and Wait covers an empty or idle slot.
        /// </summary>
        private enum State { Craft, Ready, Wait }

        [SerializeField]
        private PanelTrigger readyPanel;
        [SerializeField]
        private PanelTrigger progressBarPanel;
        [SerializeField]
        private Slider progressBar;
        [SerializeField]
        private UILocale progressBarTimer;
        [SerializeField]
        private UIResource skipPirce;

        /// <summary>
        /// Per-slot craft state of the user; craftData is indexed directly by slot id.
        /// </summary>
        private CarCraftData data;
        private CarCraftConfig settings;
        private OneCarCraftData currentCar;
        /// <summary>
        /// Slot last passed to FillData; Update, the tier-change handler and the skip handlers all
        /// reuse it.
        /// </summary>
        private int currentSlot;
        /// <summary>
        /// State that FillData last displayed; Update compares the live state against it to detect
        /// changes.
        /// </summary>
        private State lastState;
	    [SerializeField]
	    private Button facebookButton;
        [SerializeField]
        private CarInfoComponent readyInfo;
        [SerializeField]
        private CarInfoComponent progressInfo;
        [SerializeField]
        private GameObject priceContainer;
        [SerializeField]
        private GameObject videoContainer;

        [SerializeField]
        private ShareComponent shareComponent;

        [SerializeField]
        private GameObject craftButton;
        [SerializeField]
        private UILocale craftButtonCounter;

        private bool IsRightClick;
        /// <summary>
        /// True from the customize event until the next CreateWindow; while it is set, FillData and
        /// Update return at once, so the panels hidden for customizing stay hidden.
        /// </summary>
        private bool toCustomize;

        /// <summary>
        /// Every subscription made here is removed in OnDestroy, so the two lists must be kept in
        /// step or handlers will outlive the window.
        /// </summary>
        private void Awake()
        {
            settings = GameController.ConfigManager.CarCraftConfig;
            data = GameController.UserData.carCraftData;

            GameController.ViewPathController.OnTransitionStart += OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd += OnTransitionEndCallback;

            GameController.CarCraftController.OnPlaceRightHudClick += OnPlaceRightHudClickCallback;
            GameController.CarCraftController.OnTiersChanged += OnTiersChangedCallback;

            readyPanel.OnEnablePanel += OnEnableReadyPanel;
            progressBarPanel.OnEnablePanel += OnEnableProgressPanel;

            GameController.ProxyController.OnCraftCustomize += ProxyControllerOnOnCraftCustomize;
            GameController.CarCraftController.OnMoveToGarage += OnMoveToGarage;
        }

        /// <summary>
        /// Refreshes the "used of total" counter after a car leaves a slot; for example, 4 places
        /// with 1 free shows 3 of 4.
        /// </summary>
        private void OnMoveToGarage(int i)
        {
            int free = GameController.CarCraftController.GetFreePlacesCount();
            int count = GameController.CarCraftController.GetPlacesCount();
            craftButtonCounter.SetParams(count - free, count);
        }

        private void OnDestroy()
        {
            GameController.ViewPathController.OnTransitionStart -= OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd -= OnTransitionEndCallback;

            GameController.CarCraftController.OnPlaceRightHudClick -= OnPlaceRightHudClickCallback;
            GameController.CarCraftController.OnTiersChanged -= OnTiersChangedCallback;

            readyPanel.OnEnablePanel -= OnEnableReadyPanel;
            progressBarPanel.OnEnablePanel -= OnEnableProgressPanel;

            GameController.ProxyController.OnCraftCustomize -= ProxyControllerOnOnCraftCustomize;
            GameController.CarCraftController.OnMoveToGarage -= OnMoveToGarage;
        }

        /// <summary>
        /// Hides the craft button, ready panel and progress info, and sets the flag so later
        /// refreshes do not show them again.
        /// </summary>
        private void ProxyControllerOnOnCraftCustomize()
        {
            toCustomize = true;
            craftButton.SetActive(false);
            readyPanel.gameObject.SetActive(false);
            progressInfo.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs when the ready panel becomes enabled, and FillData also calls it directly when the
        /// panel is already active; it fills the car info from config by car id and does nothing
        /// for an empty slot.
        /// </summary>
        private void OnEnableReadyPanel()
        {
            if (currentCar != null)
            {
                readyInfo.InitComponent(GameController.ConfigManager.CarCraftConfig.GetCarByID(currentCar.carID));
                shareComponent.Init("CarCraftScreen");
            }
        }

        private void OnEnableProgressPanel()
        {
            if (currentCar != null)
            {
                progressInfo.InitComponent(GameController.ConfigManager.CarCraftConfig.GetCarByID(currentCar.carID));
            }
        }

        private void OnTiersChangedCallback()
        {
            FillData(currentSlot);
        }

        private void OnPlaceRightHudClickCallback(int obj)
        {
            FillData(obj);
            IsRightClick = true;
        }

        /// <summary>
        /// After customizing, the previously shown slot is restored instead of the controller's
        /// current place; the flag must be cleared before FillData is called or FillData would
        /// return early.
        /// </summary>
        public override void CreateWindow()
        {
            base.CreateWindow();

            if (toCustomize)
            {
                toCustomize = false;
                FillData(currentSlot);
                return;
            }

            toCustomize = false;
            FillData(GameController.CarCraftController.CurrentPlaceId);
        }

        /// <summary>
        /// Makes slotID current and shows the matching panel. slotID must be a valid index into
        /// data.craftData, and a null entry counts as empty.
        /// </summary>
        private void FillData(int slotID)
        {
            if (toCustomize)
            {
                return;
            }

            currentSlot = slotID;
            currentCar = data.craftData[slotID];

            craftButton.SetActive(true);

            int free = GameController.CarCraftController.GetFreePlacesCount();
            int count = GameController.CarCraftController.GetPlacesCount();
            craftButtonCounter.SetParams(count - free, count);

            // An empty slot, or a car that is not crafting, gives Wait with both panels hidden.
            if (currentCar == null || !currentCar.isInCraft)
            {
                lastState = State.Wait;
                readyPanel.gameObject.SetActive(false);
                progressBarPanel.gameObject.SetActive(false);
            }
            else if (currentCar.isInCraft && currentCar.targetCraftTime > GameController.CurrentUnixTime)
            {
                // The target time is still in the future; once it equals the current time, the
                // slot falls through to Ready.
                lastState = State.Craft;
                readyPanel.gameObject.SetActive(false);
                // Activating an object that is already active would not raise OnEnablePanel, so
                // the info refresh is called directly in that case; otherwise enabling the panel
                // triggers it.
                if (progressBarPanel.isActiveAndEnabled)
                {
                    OnEnableProgressPanel();
                }
                else
                {
                    progressBarPanel.gameObject.SetActive(true);
                }
            }
            else
            {
                lastState = State.Ready;
                if (readyPanel.isActiveAndEnabled)
                {
                    OnEnableReadyPanel();
                }
                else
                {
                    readyPanel.gameObject.SetActive(true);
                }
                progressBarPanel.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Skip-price entry last matched in Update; OnSkipClick reads it to choose between the
        /// video and paid skip paths.
        /// </summary>
        private OneCraftSkip targetData;

        private void Update()
        {
            if (toCustomize)
            {
                return;
            }

            // When the slot is empty or idle, it is redrawn only if the displayed state is not
            // already Wait.
            if (currentCar == null || !currentCar.isInCraft)
            {
                if (lastState != State.Wait)
                {
                    FillData(currentSlot);
                }
                return;
            }

            if (currentCar.isInCraft && currentCar.targetCraftTime > GameController.CurrentUnixTime)
            {
                if (lastState != State.Craft)
                {
                    FillData(currentSlot);
                }

                // dif is the number of seconds left, and part is the elapsed fraction of length;
                // for example, length 600 and dif 150 give 0.75. Days are folded into hours, so
                // 90000 s shows as 25:00:00.
                int dif = currentCar.targetCraftTime - GameController.CurrentUnixTime;
                float part = 1f - dif / (float)(currentCar.length);
                var timeSpan = TimeSpan.FromSeconds(dif);
                int hours = timeSpan.Hours + (24 * timeSpan.Days);
                int minutes = timeSpan.Minutes;
                int seconds = timeSpan.Seconds;
                progressBarTimer.SetParams(hours, minutes, seconds);
                progressBar.value = part;

                // Tiers are 1-based, while skipData is indexed by tier - 1.
                int tier = GameController.ConfigManager.CarCraftConfig.GetCarByID(currentCar.carID).tier;


                // Every entry of the tier is scanned, and the last one whose inclusive [minTime,
                // maxTime] range contains dif wins. targetData is not cleared beforehand, so a
                // frame with no match keeps the previous value.
                for (int i = 0; i < settings.skipData[tier - 1].Count; i++)
                {
                    if (settings.skipData[tier - 1][i].minTime <= dif && settings.skipData[tier - 1][i].maxTime >= dif)
                    {
                        targetData = settings.skipData[tier - 1][i];
                    }
                }

                if (targetData == null)
                {
                    Debug.LogErrorFormat("Cannot find skip price for {0} timeLeft {1} tier", dif, tier);
                }
                else
                {
                    // When the skip is free, the price shows 0 but keeps its resource type.
                    var isFree = GameController.FreeActivitiesController.IsFree(FreeActivityType.SkipCraftTimer);
                    var skipPirceItem = new UseResource
                    {
                        count = isFree ? 0 : targetData.Price.count,
                        type = targetData.Price.type
                    };
                    skipPirce.Init(skipPirceItem);


                    // A video is offered only when the entry allows one, the pool has a video, and
                    // the skip is not already free; otherwise the price is shown.
                    if (targetData.useVideo && GameController.VideoController.CanUseFromPool() && !isFree)
                    {
                        videoContainer.SetActive(true);
                        priceContainer.SetActive(false);
                    }
                    else
                    {
                        videoContainer.SetActive(false);
                        priceContainer.SetActive(true);
                    }
                }
                return;
            }
            
            // The timer has run out but Ready has not been recorded yet. The end event fires, the
            // controller ends the craft, and FillData re-evaluates the slot and stores its new
            // state in lastState.
            if (lastState != State.Ready)
            {
                Extensions.SafeInvoke(GameController.CarCraftController.OnEndCraftCar, currentSlot);
                GameController.CarCraftController.EndCraftCar(currentSlot);
                FillData(currentSlot);
            }
        }

        /// <summary>
        /// The HUD opens when the ToCrafting2 transition finishes and closes when any other
        /// transition finishes; together with the close at the start of ToCrafting2, it appears
        /// only after the camera arrives.
        /// </summary>
        private void OnTransitionEndCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.ToCrafting2)
            {
                WindowManager.Instance.Open(new OpenData(windowId), false);
            }
            else
            {
                WindowManager.Instance.Close(windowId, resetPrevious: false);
            }
        }

        private void OnTransitionStartCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.ToCrafting2)
            {
                WindowManager.Instance.Close(windowId, resetPrevious: false);
            }
        }

        /// <summary>
        /// A negative car id means the slot holds no car, and the click is then ignored.
        /// </summary>
        public void OnToShopClick()
        {
            int carId = GameController.CarCraftController.GetCarFromSlot(currentSlot);
            if (carId < 0)
            {
                return;
            }
            
            FillData(currentSlot);
            GameController.ShopCarsController.VewCar(carId, true);
        }

        /// <summary>
        /// For a free slot during the tutorial, having at least 3 tier-1 details jumps straight to
        /// DetailCarWindow with tier data (0, 1); otherwise the CarCraft window opens. Every path
        /// logs the same analytics event.
        /// </summary>
        public void OnCraftClick()
        {
            SoundsController.instance.PlaySound(SoundEvent.clickCraft);
            if (currentCar == null || !currentCar.isInCraft)
            {
                if (!GameController.TutorialController.isTutorStarted)
                {
                    WindowManager.Open(WindowId.CarCraft);
                }
                else
                {
                    if (GameController.Inventory.GetCountTierDetails(1) >= 3)
                    {
                        WindowManager.Instance.Open(new OpenData(WindowId.DetailCarWindow, new WindowData.CarTierData(0, 1), true), false);
                    }
                    else
                    {
                        WindowManager.Open(WindowId.CarCraft);
                    }
                }
                GAHelper.Instance.DesignEvent(new string[] { "CarSlotSelectionPopupOpened", "CarCraftButton" });
            }
            else
            {
                WindowManager.Open(WindowId.CarCraft);
                GAHelper.Instance.DesignEvent(new string[] { "CarSlotSelectionPopupOpened", "CarCraftButton" });
            }
        }

        /// <summary>
        /// Relies on the targetData that Update last matched. The video path subscribes to both
        /// video outcomes, and each listener removes both handlers, so one video serves only one
        /// skip. On the paid path, analytics and the refresh run only if TryToSkip succeeds.
        /// </summary>
        public void OnSkipClick()
        {
            SoundsController.instance.PlaySound(SoundEvent.upgrade);
            var isFree = GameController.FreeActivitiesController.IsFree(FreeActivityType.SkipCraftTimer);
            if (targetData != null && targetData.useVideo && GameController.VideoController.CanUseFromPool() && !isFree)
            {
                GameController.VideoController.OnCompleteVideo += SkipCraftListener;
                GameController.VideoController.OnSkippedVideo += SkipVideoListener;
                GameController.VideoController.Show();
            }
            else
            {
                var car = GameController.CarCraftController.GetCraftCar(currentSlot);
                var skip = GameController.CarCraftController.TryToSkip(currentSlot, Game.Logic.CarCraftController.SkipReason.Pay);
                if (skip)
                {
                    GAHelper.Instance.DesignEvent(new [] { "CarCraftTimerSkip_id", car.carID.ToString(), "Money", "Screen", "slot_" + currentSlot });
                    FillData(currentSlot);
                }
            }
        }

        /// <summary>
        /// The video was skipped, so both handlers are removed and no skip happens.
        /// </summary>
        private void SkipVideoListener()
        {
            GameController.VideoController.OnCompleteVideo -= SkipCraftListener;
            GameController.VideoController.OnSkippedVideo -= SkipVideoListener;
        }

        /// <summary>
        /// The video was completed. The handlers are removed, the timer is skipped with the Video
        /// reason, and the result of TryToSkip is not checked before the analytics events are sent.
        /// </summary>
        private void SkipCraftListener()
        {
            var car = GameController.CarCraftController.GetCraftCar(currentSlot);
            GameController.VideoController.OnCompleteVideo -= SkipCraftListener;
            GameController.VideoController.OnSkippedVideo -= SkipVideoListener;

            GameController.CarCraftController.TryToSkip(currentSlot, Game.Logic.CarCraftController.SkipReason.Video);
            GAHelper.Instance.DesignEvent(new [] { "CarCraftTimerSkip_id", car.carID.ToString(), "Video", "Screen", "slot_" + currentSlot });
            GAHelper.Instance.DesignEvent(new [] { "WatchedVideo", "CarCraftScreen" });
            FillData(currentSlot);
        }

    }
}
