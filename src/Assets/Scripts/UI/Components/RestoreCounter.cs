/*
 * Shows one time-restored resource as a count against its maximum plus a countdown to the next
 * restore, and opens the bank window when clicked. Start subscribes to the game's update action,
 * which refreshes the countdown, and to resource changes, which refetch the model and redraw the
 * count. OnDestroy removes both subscriptions. Each refresh fetches the model for the configured
 * type before filling tokens and parameters on the two locale labels.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class RestoreCounter : MonoBehaviour
    {
        [SerializeField] private TypeResources type;

        [SerializeField] private Image icon;

        [SerializeField] private string NormalToken;

        [SerializeField] private string OvercapToken;

        [SerializeField] private UILocale _counter;

        [SerializeField] private UILocale _timeLocale;
        [SerializeField] private string timeToken;

        [SerializeField] private string maxToken;

        [SerializeField] private GameObject timeIcon;

        private ResourceController _resourceController;

        private TimeResourceModel _model;
        private TimeConverter timeConverter;

        private void Awake()
        {
            _resourceController = GameController.ResourceController;
        }

        private void Start()
        {
            _resourceController = GameController.ResourceController;
            GameController.instance.UpdateAction += OnGameUpdate;
            _resourceController.OnResourceChanged += OnChangeResorceType;
            // The model must be fetched first because both fill methods read it.
            UpdateModel();
            FillCount();
            FillTime();
        }

        private void OnEnable()
        {
            // On first activation this runs before Start, so it relies on the controller assigned
            // in Awake.
            UpdateModel();
            FillCount();
            FillTime();
        }

        private void UpdateModel()
        {
            _model = _resourceController.GetTimeModel(type);
            // A null model is only logged, and _model stays null.
            if (_model == null)
            {
                Debug.LogErrorFormat("type {0} is not timme restore", type);
                return;
            }
        }

        private void FillCount()
        {
            // The normal token is set first and replaced only when the count exceeds the cap, so
            // exactly one token gets the count and maximum.
            _counter.SetNewToken(NormalToken);
            if (_model.IsOverCap())
            {
                _counter.SetNewToken(OvercapToken);
            }

            _counter.SetParams(_model.count, _model.Config.maxCount);
        }

        private void FillTime()
        {
            // A full resource has no countdown, so the icon is hidden and the max token is shown
            // without parameters.
            if (_model.IsFull())
            {
                timeIcon.SetActive(false);
                _timeLocale.SetNewToken(maxToken);
                return;
            }

            _timeLocale.SetNewToken(timeToken);
            timeConverter = new TimeConverter(_model.GetTime());
            _timeLocale.SetParams(timeConverter.Minutes, timeConverter.Seconds);
            // The icon is re-shown after the full state ends.
            if (!timeIcon.activeSelf)
                timeIcon.SetActive(true);
        }

        private void OnGameUpdate()
        {
            // Subscriptions stay live while the object is inactive, so updates are skipped then
            // and OnEnable catches up.
            if (!gameObject.activeSelf)
                return;
            FillTime();
        }

        private void OnChangeResorceType(TypeResources resType)
        {
            if (!gameObject.activeSelf)
                return;
            // The changed type is ignored; any change refreshes this counter's own type.
            UpdateModel();
            FillCount();
        }

        private void OnDestroy()
        {
            GameController.instance.UpdateAction -= OnGameUpdate;
            _resourceController.OnResourceChanged -= OnChangeResorceType;
        }

        public void OnButtonClick()
        {
            var win = WindowManager.WindowManager.Instance.GetOpenWindow();
            // An already open bank window gets the new data instead of a second window being
            // opened.
            if (win != null && win.WindowId== WindowId.BankWindow)
            {
                win.UpdateData(new BankWindowData (type,"energy panel"));
                return;
            }
            WindowManager.WindowManager.Open(WindowId.BankWindow, new BankWindowData(type, "energy panel"));
        }
    }
}
