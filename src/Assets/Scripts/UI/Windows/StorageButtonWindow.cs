/*
 * Shows a storage fill bar with a used/max count and opens the storage window on tap. Start
 * subscribes to camera path transitions and inventory changes and draws the bar without animation;
 * later inventory changes animate it. The window closes as the ToCrafting1 transition starts and
 * reopens when it ends, and any other transition closes it once it ends. FillInfo sets the target
 * fill and direction, Update moves both bar images toward that target, and OnDestroy removes the
 * subscriptions.
 */
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class StorageButtonWindow : BaseWindow
    {
        [SerializeField]
        private Image pogressImage;
        [SerializeField]
        private Image shadowImage;
        [SerializeField]
        private UILocale amount;

        /// <summary>
        /// Target fill fraction: used slots over normal plus overcap capacity.
        /// </summary>
        private float currentFillCoef;
        private bool needAnimate;
        /// <summary>
        /// Fill change per second, either +0.5 or -0.5, so sweeping the whole bar takes two
        /// seconds.
        /// </summary>
        private float direction;

        private void Start()
        {
            base.Start();
            GameController.ViewPathController.OnTransitionStart += OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd += OnTransitionEndCallback;

            GameController.Inventory.OnInventorySizeOrCountChange += UpdateStorageAmount;
            FillInfo(false);
        }

        private void UpdateStorageAmount()
        {
            FillInfo(true);
        }

        private void FillInfo(bool animate)
        {
            int maxInventoryCount = GameController.Inventory.Size.GetValue() + GameController.Inventory.OvercapInventoryCount;
            int currentInventoryCount = GameController.Inventory.GetInventoryFullness();
            // For example, 30 items with 40 normal and 10 overcap slots gives 30 / 50 = 0.6.
            currentFillCoef = (float)currentInventoryCount / (float)maxInventoryCount;

            amount.SetParams(currentInventoryCount + "/" + maxInventoryCount);
            if (!animate)
            {
                pogressImage.fillAmount = currentFillCoef;
                // The shadow is drawn 0.005 ahead of the progress fill.
                shadowImage.fillAmount = currentFillCoef + 0.005f;
            }

            // Direction comes from the bar's current fill, so an animation cut off midway carries
            // on from where it stopped.
            direction = pogressImage.fillAmount < currentFillCoef ? 0.5f : -0.5f;
            needAnimate = animate;
        }
        private void Update()
        {
            if (needAnimate)
            {
                // Whether the target is reached is judged on the side the bar is moving toward: at
                // or above it when filling, at or below it when emptying.
                bool isFilled = direction > 0 ? pogressImage.fillAmount >= currentFillCoef : pogressImage.fillAmount <= currentFillCoef;
                if (isFilled)
                {
                    needAnimate = false;
                }
                pogressImage.fillAmount += direction * Time.deltaTime;
                // The shadow moves by the same step, so it keeps its offset from the progress
                // fill.
                shadowImage.fillAmount += direction * Time.deltaTime;
            }
        }
        
        public void TapOnStorageButton()
        {
            GAHelper.Instance.DesignEvent("ShowStorage");
            WindowManager.WindowManager.Instance.Open(new OpenData(WindowId.StorageWindow));
        }

        private void OnTransitionEndCallback(ViewPathType obj)
        {
            if (obj == ViewPathType.ToCrafting1)
            {
                WindowManager.WindowManager.Instance.Open(new OpenData(windowId));
            }
            else
            {
                WindowManager.WindowManager.Instance.Close(windowId);
            }
        }

        private void OnTransitionStartCallback(ViewPathType obj)
        {
            // Closed during the move into crafting; the end callback opens it again.
            if (obj == ViewPathType.ToCrafting1)
            {
                WindowManager.WindowManager.Instance.Close(windowId);
            }
        }

        private void OnDestroy()
        {
            GameController.Inventory.OnInventorySizeOrCountChange -= UpdateStorageAmount;
            GameController.ViewPathController.OnTransitionStart -= OnTransitionStartCallback;
            GameController.ViewPathController.OnTransitionEnd -= OnTransitionEndCallback;
        }
    }
}
