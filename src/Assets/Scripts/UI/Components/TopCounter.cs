/*
 * Shows the player's amount of one resource type as an animated counter. Resource-change events
 * only set the target value and a per-step increment. Update moves the displayed value toward that
 * target, jumping when the gap is under noStepLimit and otherwise stepping every oneStepTime
 * seconds. Each displayed change restarts a short scale pulse driven by scaleCurve. A user-data
 * reload resets the icon and sets the value directly.
 */
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class TopCounter : MonoBehaviour
    {
        [SerializeField]
        private TypeResources type;

        [SerializeField] private Image _icon;

        [SerializeField]
        private UILocale counterLabel;

        [SerializeField]
        private AnimationCurve scaleCurve;

        /// <summary>
        /// Number of steps a large change is split into. It is used as a divisor, so it must not be
        /// zero.
        /// </summary>
        [SerializeField]
        private int steps = 5;

        [SerializeField]
        private float oneStepTime = 0.25f;

        /// <summary>
        /// Gaps smaller than this are shown at once instead of stepping.
        /// </summary>
        [SerializeField]
        private int noStepLimit = 50;

        [SerializeField]
        private float animTime = 0.2f;

        /// <summary>
        /// Real resource amount; currentViewValue holds what the label shows.
        /// </summary>
        private int currentValue;
        private int currentViewValue;
        private float timer;
        /// <summary>
        /// Amount added per step, fixed when the change arrives.
        /// </summary>
        private int incrValue;
        /// <summary>
        /// Seconds left in the scale pulse; it plays while this is above zero.
        /// </summary>
        private float curveTimer;
        private void Awake()
        {
            GameController.UserData.OnReloadUserData += UserDataOnOnReloadUserData;
        
        }

        private void UserDataOnOnReloadUserData()
        {
            _icon.sprite = GameController.IconsManager.GetIcon(GameController.ConfigManager.ResourceConfig.GetIcon(type));
            currentValue = GameController.ResourceController.GetResource(type);
            SetValue(currentValue);
        }

        void Start()
        {
            FillContainer();
        }

        void FillContainer()
        {
            // The subscription is made in Start; OnDestroy removes it together with the reload
            // handler added in Awake.
            GameController.ResourceController.OnResourceChanged += OnOnResourceChanged;
            _icon.sprite = GameController.IconsManager.GetIcon(GameController.ConfigManager.ResourceConfig.GetIcon(type));
            currentValue = GameController.ResourceController.GetResource(type);
            SetValue(currentValue);
        }

        private void OnOnResourceChanged(TypeResources typeResources)
        {
            if (typeResources == type)
            {
                currentValue = GameController.ResourceController.GetResource(type);
                // Example: view 0, new value 103 and steps 5 give incrValue 20. Update then shows
                // 20, 40 and 60, and once the gap of 43 is under noStepLimit 50 it jumps to 103.
                incrValue = (currentValue - currentViewValue)/steps;
            }
        }

        void Update()
        {
            if (curveTimer > 0)
            {
                // Progress runs from 0 to 1 as curveTimer counts down from animTime, and the curve
                // value is added to a base scale of 1.
                float valueMl = (animTime - curveTimer)/animTime;
                float scale = scaleCurve.Evaluate(valueMl);
                counterLabel.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1+scale, 1+scale, 1+scale);
                curveTimer -= Time.deltaTime;
                // The scale is set back to exactly one at the end, because the last frame's curve
                // value need not be zero.
                if (curveTimer <= 0)
                {
                    counterLabel.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
                }
            }
            if (currentValue == currentViewValue)
            {
                return;
            }
            if (Mathf.Abs(currentViewValue - currentValue) < noStepLimit)
            {
                SetValue(currentValue);
            }
            else
            {
                // One step is taken each oneStepTime. The timer is zeroed on reaching the target,
                // so the next change starts stepping without delay.
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    timer = oneStepTime;
                    SetValue(currentViewValue + incrValue);
                    if (currentValue == currentViewValue)
                    {
                        timer = 0;
                    }
                }
            }
        }
    

        /// <summary>
        /// Each displayed change restarts the scale pulse.
        /// </summary>
        private void SetValue(int value)
        {
            currentViewValue = value;
            counterLabel.SetParams(new object[] {value});
            curveTimer = animTime;
        }
        void OnDestroy()
        {
            GameController.ResourceController.OnResourceChanged -= OnOnResourceChanged;
            GameController.UserData.OnReloadUserData -= UserDataOnOnReloadUserData;
        }

        /// <summary>
        /// If the bank window is already open, it is updated for this resource type instead of
        /// opening another.
        /// </summary>
        public void OnAddButtonClick()
        {
            BaseWindow _bank = WindowManager.WindowManager.Instance.GetOpenWindow();
            if (_bank != null && _bank.WindowId == WindowId.BankWindow) {
                _bank.UpdateData(new BankWindowData(type, "Top Panel"));
                return;
            }
            WindowManager.WindowManager.Open(WindowId.BankWindow, new BankWindowData(type, "Top Panel"));
        }
    }
}
