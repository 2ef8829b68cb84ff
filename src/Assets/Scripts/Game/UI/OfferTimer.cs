/*
 * Shows the current offer's countdown or remaining package count, both in a timer panel and on a
 * mirrored left button. Start subscribes to UI-scene loading, camera transitions and touches. Once
 * the UI scene has loaded, AfterUILoad subscribes to the offer controller's start and finish
 * events and replays an offer that is already running. StartOffer stores the end time and config
 * and sets up trigger controllers for the offer window and the one-time offer. Update then redraws
 * the labels every frame and ends the offer when time runs out or the package count reaches 1.
 */
using System;
using Assets.Scripts.Ads;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components.LeftButtons;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.Game.UI {
  public class OfferTimer : MonoBehaviour {
    [SerializeField] private GameObject timerObject;
    [SerializeField] private UILocale packageCount;
    [SerializeField] private UILocale timer;
    [SerializeField] private UILocale redTimer;
    [SerializeField] private OfferLeftButton button;
    
    /// <summary>
    /// Built at most once while it is null and the persisted oneTimeOfferTriggered flag is unset.
    /// ResetOneTimeOffer clears it and sets that flag.
    /// </summary>
    private TriggerController oneTimeOfferTrigger;
    private TriggerController showOfferTrigger;
    private bool isOfferActive;
    private OfferContentConfig currentOfferContentConfig;
    private OfferConfig currentConfig;

    private string description;
    /// <summary>
    /// An end moment in Unix seconds, compared with GameController.CurrentUnixTime.
    /// </summary>
    private int endOfferTime;
    /// <summary>
    /// Makes the timer sound play once each time the red countdown starts. It is reset only when a
    /// time-based offer expires.
    /// </summary>
    private bool isRedTimer;

    private void Start() {
      GameController.instance.OnUISceneLoadedEvent += AfterUILoad;

      GameController.ViewPathController.OnTransitionEnd += OnCameraTransition;

      GameController.instance.OnTouchAction += OnTouchAction;
    }

    void OnTouchAction() {
      ShowOfferWindowByTouch();
    }

    /// <summary>
    /// An offer that began before the UI scene loaded is replayed through StartOffer, using the
    /// controller's current offer and end time.
    /// </summary>
    void AfterUILoad() {
      GameController.OfferController.OnStartOffer += StartOffer;
      GameController.OfferController.OfferFinish += FinishOffer;

      timerObject.SetActive(false);
      if(GameController.OfferController.OfferIsActive) {
        StartOffer(GameController.OfferController.CurrentOffer, 
          GameController.OfferController.EndTime);
      }
    }
    
    /// <summary>
    /// Moving toward the customize place hides the timer. Any other transition shows it only while
    /// the offer controller reports an active offer.
    /// </summary>
    void OnCameraTransition(ViewPathType type) {
      if(type == ViewPathType.ToCustomizePlace) {
        timerObject.SetActive(false);
      }
      else if(GameController.OfferController.OfferIsActive) {
        timerObject.SetActive(true);
      }
    }

    void StartOffer(OfferConfig config, Int32 endTime) {
      GameController.TutorialController.OnOfferStart(config.Id);

      // The zero offer opens its window at once and returns before any timer state, trigger or
      // label is set up.
      if(config.Id == GameController.ConfigManager.IAPConfig.IdOfZeroOffer) {
        WindowManager.Open(WindowId.OfferWindow, new OfferWindowData {
          CurrentConfig = config
        });
        return;
      }
      
      endOfferTime = endTime;
      currentConfig = config;
      isOfferActive = true;
      // Keeps the timer hidden while the customize window is open, matching what
      // OnCameraTransition does.
      if(!WindowManager.Instance.IsOpenUnmodalWindow(WindowId.CustomizeWindow)) {
        timerObject.SetActive(true);
      }

      // Example: end 10,000, now 9,500, oneTimeOfferInterval 600, so 500 <= 600 and the trigger is
      // built. Update repeats this check every frame, so a later offer still gets its trigger once
      // the remaining time falls inside the interval.
      if(currentConfig.withOnTimeOffer && endOfferTime - GameController.CurrentUnixTime <= currentConfig.oneTimeOfferInterval && oneTimeOfferTrigger == null && !GameController.UserData.offersData.oneTimeOfferTriggered) {
        oneTimeOfferTrigger = new TriggerController(currentConfig.forcePointOneTimeOffer, ShowOneTimeOffer);
      }

      // The trigger calls OpenOfferWindow from the config's force points, using the config's
      // forceShowCoolDownTime.
      if(config.forcePoints != null && config.forcePoints.Count >= 0) {
        showOfferTrigger = new TriggerController(config.forcePoints, OpenOfferWindow, config.forceShowCoolDownTime);
      }

      // The panel and the button each have three labels, and exactly one group is shown: the timer
      // for time-based offers, the package count otherwise. The red timer starts hidden and Update
      // switches to it.
      if(currentConfig.byTime) {
        packageCount.gameObject.SetActive(false);
        timer.gameObject.SetActive(true);
        redTimer.gameObject.SetActive(false);

        button.packageCount.gameObject.SetActive(false);
        button.timer.gameObject.SetActive(true);
        button.redTimer.gameObject.SetActive(false);
      }
      else {
        packageCount.gameObject.SetActive(true);
        timer.gameObject.SetActive(false);
        redTimer.gameObject.SetActive(false);

        packageCount.SetParams(GameController.OfferController.PackageCount);

        button.timer.gameObject.SetActive(false);
        button.redTimer.gameObject.SetActive(false);

        button.packageCount.gameObject.SetActive(true);
        button.packageCount.SetParams(GameController.OfferController.PackageCount);
      }
    }

    private void Update() {
      if(isOfferActive) {
        if(currentConfig.withOnTimeOffer && endOfferTime - GameController.CurrentUnixTime <= currentConfig.oneTimeOfferInterval && oneTimeOfferTrigger == null && !GameController.UserData.offersData.oneTimeOfferTriggered) {
          oneTimeOfferTrigger = new TriggerController(currentConfig.forcePointOneTimeOffer, ShowOneTimeOffer);
        }

        if(currentConfig.byTime) {
          // Abs keeps the span non-negative if the clock passes the end time during the frame that
          // expires the offer. TimeSpan.Hours is the 0–23 hour component, so whole days are not
          // shown.
          TimeSpan offerTimeSpan = TimeSpan.FromSeconds(Mathf.Abs(endOfferTime - GameController.CurrentUnixTime));
          // Example: lastLifeTime 300 and 299 seconds left, so the red labels appear showing
          // 0:04:59 and the timer sound starts once.
          if(endOfferTime - GameController.CurrentUnixTime <= currentConfig.lastLifeTime) {
            timer.gameObject.SetActive(false);
            button.timer.gameObject.SetActive(false);

            redTimer.gameObject.SetActive(true);
            redTimer.SetParams(offerTimeSpan.Hours, offerTimeSpan.Minutes, offerTimeSpan.Seconds);

            button.redTimer.gameObject.SetActive(true);
            button.redTimer.SetParams(offerTimeSpan.Hours, offerTimeSpan.Minutes, offerTimeSpan.Seconds);

            if(!isRedTimer) {
              SoundsController.instance.PlaySound(SoundEvent.timer);
              isRedTimer = true;
            }

          }
          else {
            timer.SetParams(offerTimeSpan.Hours, offerTimeSpan.Minutes, offerTimeSpan.Seconds);
            button.timer.SetParams(offerTimeSpan.Hours, offerTimeSpan.Minutes, offerTimeSpan.Seconds);
          }
          // Expiry hides the panel, tells the offer controller through EndOfferByTime, stops the
          // looping sound and re-arms isRedTimer for the next offer.
          if(GameController.CurrentUnixTime >= endOfferTime) {
            isOfferActive = false;
            timerObject.SetActive(false);
            GameController.OfferController.EndOfferByTime();

            SoundsController.instance.StopSound(SoundEvent.timer);
            isRedTimer = false;
          }
        }
        else {
          packageCount.SetParams(GameController.OfferController.PackageCount);

          button.packageCount.SetParams(GameController.OfferController.PackageCount);

          // A package-based offer also ends at its end time, or as soon as the controller's
          // PackageCount reaches 1.
          if(GameController.CurrentUnixTime >= endOfferTime || GameController.OfferController.PackageCount == 1) {
            isOfferActive = false;
            timerObject.SetActive(false);
            GameController.OfferController.EndOfferByTime();
          }
        }
      }
    }

    /// <summary>
    /// Wired to OnTouchAction in Start and reported as a left-button click.
    /// </summary>
    public void ShowOfferWindowByTouch() {
      OpenOfferWindow(currentConfig.Id, ForcePointTriggerType.LeftButtonClick);
    }

    public void OpenOfferWindow(int id, ForcePointTriggerType type) {
      // Nothing opens while a one-time offer window is open or a tutorial is running. The
      // analytics event logs the controller's current offer id and the trigger type's name.
      if(GameController.OfferController.OneTimeOfferOpen || GameController.TutorialController.isTutorStarted) {
        return;
      }

      GAHelper.Instance.DesignEvent("ShowOffer_id", 
        GameController.OfferController.CurrentOffer.Id.ToString(),
        type.ToString("g"));

      WindowManager.Open(WindowId.OfferWindow, new OfferWindowData {
        CurrentConfig = currentConfig
      });
    }

    void TryBuyOffer() {
      GameController.OfferController.TryBuyOffer(ForcePointTriggerType.LeftButtonClick);
    }

    void BuyOneTimeOffer() {
      GameController.OfferController.TryBuyOneTimeOffer();
    }

    /// <summary>
    /// Only offers that have a one-time offer reset it, and resetting also sets the persisted flag.
    /// The show trigger is cleared so its force points stop firing after the offer ends.
    /// </summary>
    void FinishOffer() {
      if(currentConfig != null && currentConfig.withOnTimeOffer) {
        ResetOneTimeOffer();
      }
      
      if(showOfferTrigger != null) {
        showOfferTrigger.Clear();
        showOfferTrigger = null;
      }
      
      timerObject.SetActive(false);

      isOfferActive = false;
    }

    void ShowOneTimeOffer(int id, ForcePointTriggerType type) {
      if(GameController.TutorialController.isTutorStarted) {
        return;
      }
      
      // A None trigger type opens the window without an analytics event.
      if(type != ForcePointTriggerType.None) {
        GAHelper.Instance.DesignEvent("ShowOffer_id", currentConfig.Id.ToString(), type.ToString("g"));
      }

      WindowManager.Open(WindowId.OfferWindow, new OfferWindowData {
        CurrentConfig = currentConfig,
        OneTime = true
      });

      // Resetting straight after opening sets the flag, so the checks in StartOffer and Update do
      // not rebuild the trigger.
      ResetOneTimeOffer();
    }

    /// <summary>
    /// While oneTimeOfferTriggered stays set, the one-time offer cannot be triggered again.
    /// Invalidate is called on offersData right after the flag changes.
    /// </summary>
    void ResetOneTimeOffer() {
      if(oneTimeOfferTrigger != null) {
        oneTimeOfferTrigger.Clear();
        oneTimeOfferTrigger = null;
      }
      GameController.UserData.offersData.oneTimeOfferTriggered = true;
      GameController.UserData.offersData.Invalidate();
    }

    /// <summary>
    /// Removes every handler added in Start and AfterUILoad, so the controllers keep no reference
    /// to a destroyed component.
    /// </summary>
    void OnDestroy() {
      GameController.OfferController.OnStartOffer -= StartOffer;
      GameController.OfferController.OfferFinish -= FinishOffer;

      GameController.instance.OnUISceneLoadedEvent -= AfterUILoad;

      GameController.ViewPathController.OnTransitionEnd -= OnCameraTransition;

      GameController.instance.OnTouchAction -= OnTouchAction;
    }
  }
}
