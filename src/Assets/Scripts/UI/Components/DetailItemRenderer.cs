/*
 * Tile for one craftable detail in the car-craft window. It has three visual states: normal shows
 * the icon, progress shows a countdown with skip price, and move shows a move-to-storage prompt.
 * The progress overload of Init starts a countdown that Update refreshes each frame until the
 * remaining time reaches zero, then switches to move. Clicks branch on the state: skip the timer
 * by video or money, move the finished detail to inventory, or select the tile and notify the
 * owner. The same click and unselect callbacks go to the drag component, so dragging and clicking
 * report to the owner the same way.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.Locale;

namespace Assets.Scripts.UI.Components
{
    [RequireComponent(typeof(PointerUpDownChecker))]
    [RequireComponent(typeof(CanvasGroup))]
    public class DetailItemRenderer : MonoBehaviour
    {
        [SerializeField]
        private GameObject progressBack;

        [SerializeField]
        private GameObject selectedLabel;

        [SerializeField]
        private CanvasGroup alphaGroup;

        [SerializeField]
        private UIResource skipPriceLabel;

        [SerializeField]
        private UILocale timeLabel;

        [SerializeField]
        private Image ProgressImage;

        [SerializeField]
        private GameObject MoveToStorage;

        /// <summary>
        /// The craft job behind a progress or move tile. The idle Init overload sets it to null.
        /// </summary>
        private ProcessItem process;
        /// <summary>
        /// Seconds left, taken from the process end time minus the current Unix time. It can go
        /// negative once the job has finished.
        /// </summary>
        private int currentTime;

        /// <summary>
        /// When true, Update recomputes the countdown each frame and a click is treated as a skip
        /// request.
        /// </summary>
        private bool isProgress;

        private OneCustomResourceConfig resource;
        private bool isSelected;

        public Action<OneCustomResourceConfig, int, bool> clickItem;
        public Action<OneCustomResourceConfig, int> unselectAction;
        private int index;

        /// <summary>
        /// Set once the timer runs out or is skipped. The next click then tries to move the detail
        /// to inventory.
        /// </summary>
        private bool isToStorage;
        /// <summary>
        /// The skip price band for the remaining time, refreshed with the countdown. A click in
        /// progress state does nothing while this is null.
        /// </summary>
        private SkipInterval interval;

        [SerializeField]
        private UIDragComponent dragComponent;

        [SerializeField]
        private GameObject dragParent;

        [SerializeField]
        private GameObject moneyContainer;
        [SerializeField]
        private GameObject videoContainer;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private List<TTxReplacer> ttxList;

        private TimeConverter timeConverter;

        /// <summary>
        /// Sets up an idle detail. SetNormalState clears isProgress, so the countdown is not
        /// started here.
        /// </summary>
        public void Init(OneCustomResourceConfig resource, Action<OneCustomResourceConfig, int, bool> clickAction, Action<OneCustomResourceConfig, int> unselectAction)
        {
            ProgressImage.fillAmount = 1;
            SetNormalState();
            process = null;
            this.resource = resource;
            icon.sprite = GameController.IconsManager.GetIcon(resource.GetIcon());

            GameController.utils.InitTTXList(ttxList, resource);

            dragComponent.InitDragComponent(resource);
            dragComponent.IsCraftPlace = false;
            clickItem = clickAction;
            this.unselectAction = unselectAction;
            dragComponent.UnselectAction = this.unselectAction;
            dragComponent.ClickAction = clickItem;

            if(isProgress)
            {
                UpdateDynamicParameters();
            }
            
        }

        #region Set States

        /// <summary>
        /// Normal shows the icon, hides both overlays and clears both flags. The progress bar is
        /// reset to full.
        /// </summary>
        private void SetNormalState()
        {
            icon.gameObject.SetActive(true);
            progressBack.SetActive(false);
            MoveToStorage.SetActive(false);
            isProgress = false;
            isToStorage = false;
            ProgressImage.fillAmount = 1f;
        }

        /// <summary>
        /// Progress hides the icon and shows the timer overlay. It leaves isToStorage as it was.
        /// </summary>
        private void SetProgressState()
        {
            icon.gameObject.SetActive(false);
            progressBack.SetActive(true);
            MoveToStorage.SetActive(false);
            isProgress = true;
        }

        /// <summary>
        /// Move shows only the storage prompt with a full bar. Clearing isProgress stops Update
        /// from polling the timer.
        /// </summary>
        private void SetMoveState()
        {
            ProgressImage.fillAmount = 1;
            icon.gameObject.SetActive(false);
            progressBack.SetActive(false);
            MoveToStorage.SetActive(true);
            isToStorage = true;
            isProgress = false;
        }

        #endregion

        /// <summary>
        /// Sets up a detail that is still being crafted. It enters progress state first so the
        /// countdown below draws the timer, fill and skip price before the first frame.
        /// </summary>
        public void Init(OneCustomResourceConfig resource, ProcessItem process, Action<OneCustomResourceConfig, int, bool> clickAction, Action<OneCustomResourceConfig, int> unselectAction)
        {
            SetProgressState();
            this.process = process;
            this.resource = resource;
            clickItem = clickAction;

            dragComponent.InitDragComponent(resource);
            dragComponent.IsCraftPlace = false;

            this.unselectAction = unselectAction;
            dragComponent.UnselectAction = this.unselectAction;
            dragComponent.ClickAction = clickItem;

            GameController.utils.InitTTXList(ttxList, resource);

            icon.sprite = GameController.IconsManager.GetIcon(resource.GetIcon());
            if(isProgress)
                UpdateDynamicParameters();
        }

        /// <summary>
        /// Selected tiles show the label and drop to 70% opacity; deselected ones return to full
        /// opacity. The flag is stored even when the label is missing.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (value)
                {
                    if (selectedLabel.gameObject != null)
                    {
                        selectedLabel.gameObject.SetActive(true);
                        alphaGroup.alpha = 0.7f;
                    }
                }
                else
                {
                    if (selectedLabel.gameObject != null)
                    {
                        selectedLabel.gameObject.SetActive(false);
                        alphaGroup.alpha = 1f;
                    }
                }
                isSelected = value;
            }
        }

        private void Update()
        {
            if(isProgress)
            {
                UpdateDynamicParameters();
            }
        }

        /// <summary>
        /// Fill is 1 minus the remaining fraction, clamped. For a 600-second job with 150 left that
        /// is 1 − 0.25 = 0.75. A negative remaining time clamps the fraction to 0, giving a full
        /// bar.
        /// </summary>
        private void UpdateDynamicParameters()
        {
            currentTime = process.endTime - GameController.CurrentUnixTime;
            ProgressImage.fillAmount = 1 - Mathf.Clamp((float)currentTime / (float)process.lenght, 0.0f, 1.0f);
            // The skip band is looked up by remaining seconds. The video button replaces the money
            // button only when the band allows video and a video is available now.
            interval = GameController.ConfigManager.CraftPlaceConfig.GetSkipItem(currentTime);
            if (interval != null){
                skipPriceLabel.Init(interval.price);
                if(interval.useVideo && GameController.VideoController.CanUseFromPool())
                {
                    videoContainer.SetActive(true);
                    moneyContainer.SetActive(false);
                }
                else
                {
                    videoContainer.SetActive(false);
                    moneyContainer.SetActive(true);
                }
            }
            timeConverter = new TimeConverter(currentTime);
            timeLabel.SetParams(timeConverter.Hours, timeConverter.Minutes, timeConverter.Seconds);

            // Once time runs out, the tile turns into the move-to-storage state and stops polling.
            if(currentTime <= 0)
            {
                isProgress = false;
                SetMoveState();
            }
        }

        public void ClickItem()
        {
            // In progress a click is always a skip request and never selects the tile, even when
            // no skip band was found.
            if(isProgress)
            {
                if(interval != null)
                {
                    if(interval.useVideo && GameController.VideoController.CanUseFromPool())
                    {
                        // Both handlers are added before the video opens, and each handler removes
                        // both. Whichever outcome fires leaves nothing subscribed.
                        GameController.VideoController.OnCompleteVideo += SkipCraftListener;
                        GameController.VideoController.OnSkippedVideo += OnSkipVideo;
                        GameController.VideoController.Show();
                    }else
                    {
                        // A paid skip only marks the job done and shows the move prompt. The
                        // detail reaches inventory on the next click. If the player cannot pay,
                        // the mini bank opens for the price.
                        if (GameController.ResourceController.CanUseResource(interval.price))
                        {
                            GameController.CraftPlaceController.SkipProgress(process, interval.price);

                            GAHelper.Instance.DesignEvent(new string[4] { "DetailCraftTimerSkip_id", process.detailId.ToString(), "Money", "CarCraftWindow" });
                            GAHelper.Instance.DesignEvent(new string[4] { "DetailSkipCarCraft_id", process.detailId.ToString(), "Money", interval.skipPrice.ToString() });
                            ProgressImage.fillAmount = 1f;
                            SetMoveState();
                        }
                        else
                        {
                            GameController.utils.ShowMiniBank(interval.price, "DetailSkipFromCarCraft");
                        }
                    }
                }
                return;
            }

            // If moving to inventory fails, the tile stays in move state so the player can try
            // again.
            if(isToStorage)
            {
                if (GameController.CraftPlaceController.MoveToInventory(process))
                {
                    SetNormalState();
                }
                return;
            }


            // Only idle tiles reach here. They mark themselves selected and report their index,
            // with false as the third argument.
            IsSelected = true;
            clickItem.SafeInvoke(resource, Index, false);
        }

        /// <summary>
        /// A skipped video just removes both handlers; the craft timer keeps running.
        /// </summary>
        private void OnSkipVideo()
        {
            GameController.VideoController.OnCompleteVideo -= SkipCraftListener;
            GameController.VideoController.OnSkippedVideo -= OnSkipVideo;
        }

        /// <summary>
        /// A watched video skips the job with the video flag, then at once tries to move the detail
        /// to inventory. If that move fails, the tile falls back to the move prompt.
        /// </summary>
        private void SkipCraftListener()
        {
            ProgressImage.fillAmount = 1f;
            GameController.VideoController.OnCompleteVideo -= SkipCraftListener;
            GameController.VideoController.OnSkippedVideo -= OnSkipVideo;

            GameController.CraftPlaceController.SkipProgress(process, interval.price, true);
            GAHelper.Instance.DesignEvent(new string[4] { "DetailCraftTimerSkip_id", process.detailId.ToString(), "Video", "CarCraftWindow" });

            GAHelper.Instance.DesignEvent(new string[2] { "WatchedVideo", "DetailSkipCarWindow" });
            GAHelper.Instance.DesignEvent(new string[3] { "DetailSkipCarCraft_id", process.detailId.ToString(), "Video"});

            if (GameController.CraftPlaceController.MoveToInventory(process))
            {
                SetNormalState();
            }else
            {
                SetMoveState();
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
            // The index is copied to the drag component as well, so drags report the same position
            // as clicks.
            set
            {
                index = value;
                dragComponent.Index = index;
            }
        }

        public OneCustomResourceConfig Resource
        {
            get
            {
                return resource;
            }
        }

        public bool IsToStorage
        {
            get
            {
                return isToStorage;
            }
        }

        public bool IsProgress
        {
            get
            {
                if (isProgress)
                {
                    return true;
                }
                return false;
            }
        }

        public ProcessItem Process
        {
            get
            {
                return process;
            }
        }

        /// <summary>
        /// Passes the drag area, the item container, the drag-start callback and the scroll view to
        /// the drag component. The drag component's resource is also set here.
        /// </summary>
        public void SetArea(Transform area, Transform itemsContainer, Action<DetailItemRenderer> startDragAction, ScrollRect scrollRect)
        {
            dragComponent.SetArea(area, itemsContainer, startDragAction,scrollRect);
            dragComponent.Resource = Resource;
        }

        public GameObject DragParent
        {
            get
            {
                return dragParent;
            }
        }
    }
}
