/*
 * Drives one car craft slot in a scrolling list and shows one of three states: all slots full,
 * empty, or a car in progress. Init reads the slot's craft record and picks the state. For a car
 * in progress it fills the car info, icon, name and tier badge, then CheckTime sets the timer, bar
 * and skip price. While isTimer is set, Update recomputes the remaining seconds from the current
 * Unix time every frame and reruns CheckTime, which switches to the finished view when time runs
 * out. A skip goes through a rewarded video or a paid TryToSkip, and a finished car is handed to
 * the owner through OnMoveListener.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
	public class CarCraftProgress : IScrollItem
	{
		[SerializeField]
		private GameObject EmptyContainer;

		[SerializeField]
		private GameObject ProgressContainer;

		[SerializeField]
		private GameObject ProgressTimerContainer;

		[SerializeField]
		private GameObject skipButton;

		[SerializeField]
		private GameObject moveToStorageButton;

		[SerializeField]
		private Image carIcon;

		[SerializeField]
		private UIResource skipPriceLabel;

		[SerializeField]
		private Text timerLabel;

		[SerializeField]
		private Image fillImage;

		[SerializeField]
		private GameObject _completeLabel;

		[SerializeField]
		private HorizontalInfoComponent infoComponent;

		[SerializeField]
		private GameObject priceContainer;

		[SerializeField]
		private GameObject videoContainer;

		[SerializeField]
		private GameObject fullSlotsContainer;

		[SerializeField]
		private PointerClickListener emptyListener;

		[SerializeField]
		private UILocale generalCarName;

		[SerializeField]
		private Image generalTierImage;

		[SerializeField]
		private List<Sprite> tierIcons;

		/// <summary>
		/// True only while a car is still crafting; Update reads the clock only in that state.
		/// </summary>
		private bool isTimer;

		/// <summary>
		/// Seconds left until the craft's target time; zero or less means the craft is finished.
		/// </summary>
		private float currentTime;

		private UseResource skipPrice;

		private OneCarCraftData process;

		private int slotId;

		private OneCar resource;

		private TimeConverter timeConverter;

		/// <summary>
		/// The skip price entry matched by CheckTime. It is kept between calls, and
		/// SkipButtonListener reads it to choose between the video and payment.
		/// </summary>
		private OneCraftSkip targetData;

		public event Action OnMoveListener;

		/// <summary>
		/// isFull takes priority over the slot's contents. Otherwise a missing record or a carID of
		/// -1 means the slot is empty, and every other case sets up the in-progress view.
		/// </summary>
		public void Init(int slotId, Action onMove, bool isFull = false)
		{
			base.InitParentRect();
			this.slotId = slotId;
			this.process = GameController.CarCraftController.GetCraftCar(slotId);
			// Assignment replaces any listener from an earlier Init instead of adding to it.
			this.OnMoveListener = onMove;
			this.timeConverter = new TimeConverter(GameController.CurrentUnixTime);
			this.emptyListener.Reset();
			this.emptyListener.onClick += this.PressToCraftListener;
			if (isFull)
			{
				this.SetFullState();
				return;
			}
			if (this.process == null || this.process.carID == -1)
			{
				this.SetEmptyState();
				return;
			}
			this.fullSlotsContainer.SetActive(false);
			this.fillImage.fillAmount = 1f;
			this.infoComponent.gameObject.SetActive(true);
			this.EmptyContainer.SetActive(false);
			this.ProgressContainer.SetActive(true);
			this.moveToStorageButton.SetActive(false);
			this.skipButton.SetActive(true);
			this.infoComponent.InitComponent(GameController.ConfigManager.CarCraftConfig.GetCarByID(this.process.carID), slotId, this);
			// This is computed before CheckTime so the first frame already shows the right timer
			// and price.
			this.currentTime = (float)(this.process.targetCraftTime - GameController.CurrentUnixTime);
			this.resource = GameController.ConfigManager.CarCraftConfig.GetCarByID(this.process.carID);
			this.carIcon.sprite = GameController.IconsManager.GetIcon(this.resource.GetIcon());
			this.generalCarName.SetNewToken(this.resource.GetNameKey());
			// Tiers are 1-based, so tier 1 uses tierIcons[0].
			this.generalTierImage.sprite = this.tierIcons[this.resource.tier - 1];
			this.CheckTime();
			// While the tutorial runs, the skip and storage buttons get tutorial target components
			// with fixed IDs so the tutorial can point at them. A new pair is added on each such
			// Init.
			if (GameController.TutorialController.isTutorStarted)
			{
				TutorTargetButton tutorTargetButton = this.skipButton.AddComponent<TutorTargetButton>();
				tutorTargetButton.ID = "CarCraftWindow_skipButton";
				tutorTargetButton.elem = this.skipButton.GetComponent<RectTransform>();
				tutorTargetButton.Init();
				TutorTargetButton tutorTargetButton2 = this.moveToStorageButton.AddComponent<TutorTargetButton>();
				tutorTargetButton2.ID = "CarCraftWindow_storageButton";
				tutorTargetButton2.elem = this.moveToStorageButton.GetComponent<RectTransform>();
				tutorTargetButton2.Init();
			}
		}

		private void SetFullState()
		{
			this.resource = null;
			this.process = null;
			this.infoComponent.gameObject.SetActive(false);
			this.EmptyContainer.SetActive(false);
			this.ProgressContainer.SetActive(false);
			this.fullSlotsContainer.SetActive(true);
			this.isTimer = false;
		}

		private void SetEmptyState()
		{
			this.resource = null;
			this.process = null;
			this.fullSlotsContainer.SetActive(false);
			this.infoComponent.gameObject.SetActive(false);
			this.EmptyContainer.SetActive(true);
			this.ProgressContainer.SetActive(false);
			this.isTimer = false;
			// Making the empty slot the last sibling places it after the other slots in the layout
			// order.
			base.gameObject.transform.SetAsLastSibling();
		}

		/// <summary>
		/// Switches between the running and finished views. In the running view the bar shows the
		/// share of time elapsed, the label shows hh:mm:ss, and a skip price is looked up for the
		/// car's tier by the remaining time.
		/// </summary>
		private void CheckTime()
		{
			if (this.currentTime > 0f)
			{
				this._completeLabel.SetActive(false);
				this.ProgressTimerContainer.SetActive(true);
				// Example: a length of 600 with 150 seconds left gives 1 - 0.25 = 0.75. The clamp
				// keeps the fill between 0 and 1 when the remaining time exceeds the length.
				this.fillImage.fillAmount = 1f - Mathf.Clamp(this.currentTime / (float)this.process.length, 0f, 1f);
				this.timeConverter.UpdateTime((int)this.currentTime);
				this.timerLabel.text = this.timeConverter.GetHhMmSs();
				// value is used only in the error message below.
				float value = 1f - this.currentTime / (float)this.process.length;
				System.Collections.Generic.List<OneCraftSkip> list = GameController.CarCraftController.settings.skipData[this.resource.tier - 1];
				for (int i = 0; i < list.Count; i++)
				{
					// Each range includes both ends. If several entries cover the time, the last
					// one in the list wins.
					if ((float)list[i].minTime <= this.currentTime && (float)list[i].maxTime >= this.currentTime)
					{
						this.targetData = list[i];
					}
				}
				// When nothing has matched, the error is logged and the price and video containers
				// keep their current state.
				if (this.targetData == null)
				{
					Debug.LogErrorFormat("Cannot find skip price for {0} persentage {1} tier", new object[]
					{
						value,
						this.resource.tier
					});
				}
				else
				{
					// A free skip keeps the price type but shows a count of zero, and it also
					// rules out the video option.
					bool flag = GameController.FreeActivitiesController.IsFree(FreeActivityType.SkipCraftTimer, -1);
					UseResource price = new UseResource
					{
						count = (flag ? 0 : this.targetData.Price.count),
						type = this.targetData.Price.type
					};
					this.skipPriceLabel.Init(price);
					// The video option replaces the price only when the tier entry allows video, a
					// video is available and the skip is not free.
					if (this.targetData.useVideo && GameController.VideoController.CanUseFromPool() && !flag)
					{
						this.videoContainer.SetActive(true);
						this.priceContainer.SetActive(false);
					}
					else
					{
						this.videoContainer.SetActive(false);
						this.priceContainer.SetActive(true);
					}
				}
				this.isTimer = true;
				return;
			}
			// Finished view: a full bar, the complete label, and the storage button in place of
			// the skip button.
			this.fillImage.fillAmount = 1f;
			this.ProgressTimerContainer.SetActive(false);
			this._completeLabel.SetActive(true);
			this.moveToStorageButton.SetActive(true);
			this.skipButton.SetActive(false);
			this.isTimer = false;
		}

		private void Update()
		{
			if (this.isTimer)
			{
				// process is set whenever isTimer is true, because the full and empty states clear
				// isTimer together with process.
				this.currentTime = (float)(this.process.targetCraftTime - GameController.CurrentUnixTime);
				this.CheckTime();
				return;
			}
			this.fillImage.fillAmount = 1f;
		}

		/// <summary>
		/// Marks this slot as the current one in the craft controller before opening the tier
		/// selection window for it, then logs the popup switch to analytics.
		/// </summary>
		public void PressToCraftListener()
		{
			SoundsController.instance.PlaySound(SoundEvent.clickCraft);
			GameController.CarCraftController.SwitchToSlot(this.slotId);
			WindowManager.WindowManager.Open(WindowId.CarCraftTierWIndow, new CarTierData(this.slotId));
			GAHelper.Instance.DesignEvent(new string[]
			{
				"CarSlotSelectionPopupClosed",
				"CarCraftButton"
			});
			GAHelper.Instance.DesignEvent(new string[]
			{
				"CarTierSelectionPopupOpened",
				"CarCraftButton"
			});
		}

		public void MoveToGarageistener()
		{
			// A negative result means no car was taken from the slot, so the owner is not notified
			// and the rotator is not reset.
			int carFromSlot = GameController.CarCraftController.GetCarFromSlot(this.slotId);
			if (carFromSlot < 0)
			{
				return;
			}
			this.OnMoveListener.SafeInvoke();
			GameController.instance.ResetRotator();
		}

		public void SkipButtonListener()
		{
			SoundsController.instance.PlaySound(SoundEvent.upgrade);
			// This is the same video test as in CheckTime, plus a null check because targetData
			// may never have been found.
			bool flag = GameController.FreeActivitiesController.IsFree(FreeActivityType.SkipCraftTimer, -1);
			if (this.targetData != null && this.targetData.useVideo && GameController.VideoController.CanUseFromPool() && !flag)
			{
				GameController.VideoController.OnCompleteVideo += this.SkipCraftListener;
				GameController.VideoController.OnSkippedVideo += this.OnSkipVideo;
				GameController.VideoController.Show();
				return;
			}
			// Analytics and the bar update run only when the paid skip succeeds.
			bool flag2 = GameController.CarCraftController.TryToSkip(this.slotId, CarCraftController.SkipReason.Pay);
			if (flag2)
			{
				GAHelper.Instance.DesignEvent(new string[]
				{
					"CarCraftTimerSkip_id",
					this.process.carID.ToString(),
					"Money",
					"Window",
					"slot_" + this.slotId
				});
				this.fillImage.fillAmount = 1f;
			}
		}

		/// <summary>
		/// A skipped video only removes both handlers; the craft timer stays as it was.
		/// </summary>
		private void OnSkipVideo()
		{
			GameController.VideoController.OnCompleteVideo -= this.SkipCraftListener;
			GameController.VideoController.OnSkippedVideo -= this.OnSkipVideo;
		}

		/// <summary>
		/// Both handlers are removed first so a later video does not skip this slot again. Unlike
		/// the paid path, the result of TryToSkip is not checked here.
		/// </summary>
		private void SkipCraftListener()
		{
			GameController.VideoController.OnCompleteVideo -= this.SkipCraftListener;
			GameController.VideoController.OnSkippedVideo -= this.OnSkipVideo;
			GameController.CarCraftController.TryToSkip(this.slotId, CarCraftController.SkipReason.Video);
			this.fillImage.fillAmount = 1f;
			GAHelper.Instance.DesignEvent(new string[]
			{
				"CarCraftTimerSkip_id",
				this.process.carID.ToString(),
				"Video",
				"Window",
				"slot_" + this.slotId
			});
			GAHelper.Instance.DesignEvent(new string[]
			{
				"WatchedVideo",
				"CarCraftWindow"
			});
		}

		private void OnDestroy()
		{
			this.emptyListener.onClick -= this.PressToCraftListener;
			this.OnMoveListener = null;
		}

		/// <summary>
		/// Disabling clears the same subscriptions as destruction, so a hidden item needs a new
		/// Init before it responds to clicks again.
		/// </summary>
		private void OnDisable()
		{
			this.emptyListener.onClick -= this.PressToCraftListener;
			this.OnMoveListener = null;
		}
	}
}
