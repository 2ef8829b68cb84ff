/*
 * Keeps one full-screen loading overlay alive across scene loads. It fades in, runs a list of load
 * commands through a CommandController while showing their progress, then fades out and raises the
 * static OnHide. Each public entry point registers its own command list, sets the percentage
 * label's token and calls StartLoading, which puts the state machine into show_back1. Update moves
 * through the states once per frame. Commands start only after the fade-in has finished, and the
 * controller's CompleteAll event starts the fade-out through EndLoading.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.MacroCommands;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts {
  class LoadingScreen : MonoBehaviour {
    /// <summary>
    /// Raised at the end of hide_back1, once per completed fade-out.
    /// </summary>
    public static event Action OnHide;

    private const string LOADING_SCREEN_ALL_TOKEN = "LOADING_SCREEN_ALL_TOKEN";
    private const string LOADING_SCREEN_BUNDLE_TOKEN = "LOADING_SCREEN_BUNDLE_TOKEN";
    private const string LOADING_SCREEN_BUNDLE_ERROR = "LOADING_SCREEN_BUNDLE_ERROR";

    [SerializeField] private GameObject container;
    [SerializeField] private Image underBack;
    [SerializeField] private Image back;
    [SerializeField] private Image front;
    [SerializeField] private GameObject content;
    [SerializeField] private Slider slider;
    [SerializeField] private UILocale tip;

    [SerializeField] private List<string> gameLoadingTips;
    [SerializeField] private List<string> sessionLoadingTips;

    [SerializeField] private UILocale persentage;
    [SerializeField] private Image fillImage;
    [SerializeField] private Color errorSliderColor;
    [SerializeField] private Canvas targetCanvas;

    private LoadingState currentState;

    public static LoadingScreen instance;

    private GameController.SCENES targetScene;

    /// <summary>
    /// Shown on the slider every frame. It is reset to 0 while fading in and then follows the
    /// command controller's progress.
    /// </summary>
    private static float lastPersentage;
    private static string lastToken;
    /// <summary>
    /// Only StartLoading writes this, setting it true, so show_back1 keeps the tip chosen there
    /// instead of picking a session tip.
    /// </summary>
    private bool fixedText;

    private bool isStartBundleLoading;
    private bool isStartLoadingBundleAndScene;

    public event Action OnCompleteBundleLoading;
    public event Action OnCompleteSceneLoading;

    private CommandController _commandController;

    void Awake() {
      // The back image gets the canvas width and a height from the configured height-to-width
      // ratio. Example: target 1080×1920 on a canvas 1080 wide gives ratio 1.78 and height 1920.
      // The config must already be loaded when this Awake runs.
      float targetRatio = (float)GameController.ConfigManager.GeneralSettings.targetResolutionHeight / (float)GameController.ConfigManager.GeneralSettings.targetResolutionWidth;
      float width = targetCanvas.GetComponent<RectTransform>().rect.width;
      float height = width * targetRatio;
      RectTransform backRect = back.gameObject.GetComponent<RectTransform>();
      backRect.sizeDelta = new Vector2(width, height);
      instance = this;
      DontDestroyOnLoad(gameObject);

      _commandController = new CommandController();
      // When every command completes, EndLoading switches to show_back2 to start the fade-out.
      _commandController.CompleteAll += OnCompleteAllCommands;
    }

    void InitStartAppCommands() {
      // Each Init method clears the controller first, so commands from an earlier load do not pile
      // up. This one registers profile, bundle, main-scene and UI-scene commands in that order.
      _commandController.ClearCommands();

      _commandController.RegisterCommand(new ProfileCommand());
      _commandController.RegisterCommand(new BundleCommand());
      _commandController.RegisterCommand(new LoadMainCommand());
      _commandController.RegisterCommand(new LoadUiCommand());
    }

    void InitLoadingBundleCommands() {
      _commandController.ClearCommands();

      _commandController.RegisterCommand(new BundleCommand());
    }

    void InitLoadingBundleAndSceneCommands() {
      _commandController.ClearCommands();

      _commandController.RegisterCommand(new BundleCommand());
      _commandController.RegisterCommand(new LoadMainAdditiveCommand());
    }

    void InitReloadingWithProfile() {
      _commandController.ClearCommands();

      _commandController.RegisterCommand(new BundleCommand());
      // Registers the same bundle and additive main-scene commands as
      // InitLoadingBundleAndSceneCommands.
      _commandController.RegisterCommand(new LoadMainAdditiveCommand());
    }

    void OnCompleteAllCommands() {
      EndLoading();
    }

    public GameObject GetGameObject() {
      return gameObject;
    }

    private void StartLoading() {
      container.SetActive(true);
      content.SetActive(false);
      back.enabled = true;
      front.enabled = true;
      underBack.enabled = true;

      // Starts with the under and back images opaque and front transparent, which show_back1
      // builds on.
      underBack.color = new Color(0f, 0f, 0f, 1f);
      back.color = new Color(1f, 1f, 1f, 1f);
      front.color = new Color(0f, 0f, 0f, 0f);
      // Random.Range with ints excludes the upper bound, so the index is always in range.
      // gameLoadingTips must hold at least one token.
      lastToken = gameLoadingTips[Random.Range(0, gameLoadingTips.Count)];
      tip.SetNewToken(lastToken);

      fixedText = true;

      content.SetActive(true);
      currentState = LoadingState.show_back1;
      targetCanvas.gameObject.SetActive(true);
    }

    private void EndLoading() {
      currentState = LoadingState.show_back2;
    }

    public void StartAppLoadingScreen() {
      // The locale is initialised from the CSV before any token is set on the labels.
      Locale.Instance.Init("Localization.csv");
      InitStartAppCommands();
      persentage.SetNewToken(LOADING_SCREEN_ALL_TOKEN);

      StartLoading();
    }

    public void LoadingBundles() {
      SetNormalState(LOADING_SCREEN_BUNDLE_TOKEN);
      InitLoadingBundleCommands();

      StartLoading();
    }

    public void LoadingAndGrade() {
      SetNormalState(LOADING_SCREEN_BUNDLE_TOKEN);
      InitLoadingBundleAndSceneCommands();

      StartLoading();
    }

    public void ReloadWithUserData() {
      // The overlay is moved into the loaded UI scene and its fade-in started before MainScene is
      // unloaded. The registered commands then reload bundles and load MainScene additively.
      Scene uiScene = SceneManager.GetSceneByName("UI");
      SceneManager.MoveGameObjectToScene(GetGameObject(), uiScene);

      SetNormalState(LOADING_SCREEN_BUNDLE_TOKEN);
      InitReloadingWithProfile();

      StartLoading();

      Scene currentScene = SceneManager.GetSceneByName("MainScene");
      SceneManager.UnloadScene(currentScene);
    }

    void Update() {
      switch (currentState) {
        // Because StartLoading already leaves back at alpha 1, this check passes on the first
        // frame: all three images snap to opaque and hide_back2 takes over.
        case LoadingState.show_back1: {
          lastPersentage = 0f;
          if (!fixedText) {
            lastToken = sessionLoadingTips[Random.Range(0, sessionLoadingTips.Count)];
          }

          tip.SetNewToken(lastToken);

          underBack.color = new Color(0f, 0f, 0f, underBack.color.a + Time.deltaTime);
          back.color = new Color(1f, 1f, 1f, back.color.a + Time.deltaTime);
          front.color = new Color(0f, 0f, 0f, front.color.a + Time.deltaTime);
          if(back.color.a >= 1f) {
            back.color = new Color(1f, 1f, 1f, 1f);
            underBack.color = new Color(0f, 0f, 0f, 1f);
            front.color = new Color(0f, 0f, 0f, 1f);
            currentState = LoadingState.hide_back2;

            content.SetActive(true);
          }
        }
        break;

        case LoadingState.hide_back2: {
          // Front loses deltaTime of alpha per frame, so the content is revealed over about one
          // second.
          front.color = new Color(0f, 0f, 0f, front.color.a - Time.deltaTime);
          if(front.color.a <= 0f) {
            front.color = new Color(0f, 0f, 0f, 0f);
            currentState = LoadingState.all_ready_to_rise;
          }
        }
        break;

        case LoadingState.all_ready_to_rise: {
          // The state changes straight after, so StartCommands runs exactly once per load.
          _commandController.StartCommands();
          currentState = LoadingState.all_ready;
        }
        break;

        case LoadingState.all_ready: {
          // Progress is polled every frame. This state is left only when CompleteAll triggers
          // EndLoading.
          lastPersentage = _commandController.GetPercentage();
        }
        break;

        case LoadingState.show_back2: {
          // Front fades to black over about one second with the game paused. At full black the
          // back image and content are hidden and the pause is lifted.
          front.color = new Color(0f, 0f, 0f, front.color.a + Time.deltaTime);
          GameController.instance.IsPause = true;
          tip.SetNewToken(lastToken);
          if(front.color.a >= 1f) {
            back.color = new Color(0f, 0f, 0f, 1f);
            back.enabled = false;
            underBack.color = new Color(0f, 0f, 0f, 1f);
            front.color = new Color(0f, 0f, 0f, 1f);
            currentState = LoadingState.hide_back1;

            content.SetActive(false);

            GameController.instance.IsPause = false;
          }
        }
        break;

        case LoadingState.hide_back1: {
          // Under and front fade out together. Then every image is disabled, OnHide fires and the
          // canvas is switched off. all_hide has no case, so later frames only refresh the slider.
          underBack.color = new Color(0f, 0f, 0f, underBack.color.a - Time.deltaTime);
          front.color = new Color(0f, 0f, 0f, front.color.a - Time.deltaTime);
          if(underBack.color.a <= 0f) {
            back.color = new Color(0f, 0f, 0f, 0f);
            underBack.color = new Color(0f, 0f, 0f, 0f);
            back.enabled = false;
            underBack.enabled = false;

            front.color = new Color(0f, 0f, 0f, 0f);
            front.enabled = false;
            Extensions.SafeInvoke(OnHide);

            currentState = LoadingState.all_hide;

            if(targetCanvas != null) {
              targetCanvas.gameObject.SetActive(false);
            }
          }
        }
        break;
      }

      // Runs in every state. The fraction is turned into a whole percent by truncation, so 0.456
      // shows 45.
      slider.value = lastPersentage;
      persentage.SetParams((int)(lastPersentage * 100f));
    }

    private AsyncOperation loader;

    public void ContinueLoadMainMenu() {
      // Loads MainScene additively at low background priority and lets it activate as soon as it
      // is ready.
      Application.backgroundLoadingPriority = ThreadPriority.Low;

      loader = SceneManager.LoadSceneAsync("MainScene", LoadSceneMode.Additive);
      loader.allowSceneActivation = true;

      GameController.InGame = false;
    }

    void SetNormalState(string token) {
      persentage.SetNewToken(token);
      fillImage.color = new Color(1f, 1f, 1f, 1f);
    }

    public void SetErrorBundleState() {
      // Logs the failure with the app version, then shows the error token and tints the fill with
      // errorSliderColor.
      GAHelper.Instance.DesignEvent("LoadingBundles", "Fail", Application.version);

      persentage.SetNewToken(LOADING_SCREEN_BUNDLE_ERROR);
      fillImage.color = errorSliderColor;
    }

    public void CompleteLoadingBundles() {
      // Restores the normal token and white fill before telling listeners that bundle loading has
      // finished.
      SetNormalState(LOADING_SCREEN_ALL_TOKEN);
      Extensions.SafeInvoke(OnCompleteBundleLoading);
    }

    internal void Destroy() {
      // The static instance is cleared first, so it never points to a destroyed object.
      instance = null;
      Destroy(gameObject);
    }

    /// <summary>
    /// States run in the order they are declared. all_hide is the idle state after fade-out.
    /// </summary>
    private enum LoadingState {
      show_back1,
      hide_back2,
      all_ready_to_rise,
      all_ready,
      show_back2,
      hide_back1,
      all_hide,
    }
  }
}
