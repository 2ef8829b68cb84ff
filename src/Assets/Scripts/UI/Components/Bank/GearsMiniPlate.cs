/*
 * A shop plate that sells a soft-currency resource pack or an energy pack, or grants a
 * rewarded-video reward, with the mode chosen by the SoftPlateData flags passed to Init. Init
 * stores the data, and DrawPlate picks one fill routine: the video flag wins over the energy flag,
 * and the resource pack is the fallback. The fill routines set pack, content and price, which
 * BuyButtonListener later reads, so a purchase depends on a prior draw of the same kind. Awake
 * hooks the game's per-tick update and the video controller's ready-interval event, and OnDestroy
 * unhooks both; those handlers act only while the object is active and holds video-plate data. A
 * purchase spends the price, grants the content and sends analytics, or opens the mini bank when
 * the player cannot pay.
 */
using Assets.Scripts.Ads;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Bank
{
	public class GearsMiniPlate : MonoBehaviour, IBankPlate
	{
		[SerializeField]
		private Image icon;

		[SerializeField]
		private ResourceDrawer countDrawer;

		[SerializeField]
		private UIResource startPrice;

		[SerializeField]
		private UIResource discountPrice;

		[SerializeField]
		private UILocale DiscountLabel;

		[SerializeField]
		private UILocale resourcesLocale;

		[SerializeField]
		private GameObject disableVideoButton;

		[SerializeField]
		private GameObject videoButton;

		[SerializeField]
		private GameObject resourceButton;

		[SerializeField]
		private GameObject discountContainer;

		[SerializeField]
		private GameObject timerContainer;

		[SerializeField]
		private UILocale timeLabel;

		[SerializeField]
		private UILocale defaultLabel;

		[SerializeField]
		private GameObject startPriceContainer;

		private SoftPlateData data;

		private PackContent content;

		private NonRealMoneyItem pack;

		private int price;

		private TimeConverter timeConverter;

		private void Awake()
		{
			// Subscribed in Awake rather than OnEnable, so the handlers stay attached while the
			// object is inactive; the activeSelf checks inside each handler make them do nothing
			// in that state.
			GameController.instance.UpdateAction += UpdateAction;
			GameController.VideoController.OnCompleteReadyInterval += OnCompleteReadyInterval;
			((Transform)GetComponent<RectTransform>()).localScale = Vector3.one;
		}

		private void OnDestroy()
		{
			GameController.instance.UpdateAction -= UpdateAction;
			GameController.VideoController.OnCompleteReadyInterval -= OnCompleteReadyInterval;
		}

		private void OnCompleteReadyInterval()
		{
			// Only video plates are redrawn; resource and energy plates do not depend on video
			// availability.
			if (((Component)this).gameObject.activeSelf && data != null && data.videoPlate)
			{
				DrawPlate();
			}
		}

		private void UpdateAction()
		{
			if (((Component)this).gameObject.activeSelf && data != null && data.videoPlate)
			{
				// An endLockInterval of -1 is treated as no lock running, so the countdown is
				// hidden rather than filled with a time computed from -1.
				if (GameController.UserData.energyVideoData.endLockInterval != -1)
				{
					FillTimeLabel();
				}
				else
				{
					timerContainer.SetActive(false);
				}
			}
		}

		public void Destroy()
		{
			// Clears the savedState callback on the plate data; Init must have run first, because
			// data is used without a null check.
			data.savedState = null;
		}

		public void Init(PlateData data)
		{
			// The caller must pass a SoftPlateData; the as cast yields null for any other
			// PlateData type.
			this.data = data as SoftPlateData;
			DrawPlate();
		}

		private void DrawPlate()
		{
			icon.sprite = GameController.IconsManager.GetIcon(data.icon);
			// Resizes the Image to the pixel size of the sprite just assigned.
			icon.SetNativeSize();
			if (data.videoPlate)
			{
				FillVideoPlate();
			}
			else if (data.isEnergy)
			{
				FillEnergyPlate();
			}
			else
			{
				FillResourcesPlate();
			}
		}

		private void FillEnergyPlate()
		{
			// Energy plates show the count as localized text and only the undiscounted energy
			// price; pack is still looked up by id because ProcessBuyResource reads pack.id for
			// analytics.
			discountContainer.SetActive(false);
			((Component)countDrawer).gameObject.SetActive(false);
			((Component)resourcesLocale).gameObject.SetActive(true);
			videoButton.SetActive(false);
			disableVideoButton.SetActive(false);
			resourcesLocale.SetParams(data.energyCount);
			startPriceContainer.SetActive(false);
			discountPrice.Init(data.energyPrice.price);
			pack = GameController.ConfigManager.IAPConfig.GetSoftPackWithId(data.id);
		}

		private void FillResourcesPlate()
		{
			DiscountLabel.SetParams(data.discount);
			pack = GameController.ConfigManager.IAPConfig.GetSoftPackWithId(data.id);
			discountContainer.SetActive(true);
			content = pack.GetPack(IAPType.NewResource);
			// If the pack has no NewResource entry, content stays null and the count widgets keep
			// whatever state they had before.
			if (content != null)
			{
				countDrawer.Draw(new UseResource
				{
					type = content.typeResource,
					count = content.count
				});
				resourcesLocale.SetParams(content.count);
				// Details resources are shown with the ResourceDrawer icon; every other type uses
				// the localized count text.
				if (content.typeResource == TypeResources.Details)
				{
					((Component)countDrawer).gameObject.SetActive(true);
					((Component)resourcesLocale).gameObject.SetActive(false);
				}
				else
				{
					((Component)countDrawer).gameObject.SetActive(false);
					((Component)resourcesLocale).gameObject.SetActive(true);
				}
			}
			videoButton.SetActive(false);
			disableVideoButton.SetActive(false);
			resourceButton.SetActive(true);
			startPrice.Init(pack.resPrice);
			startPriceContainer.SetActive(true);
			// Stored in the field so that BuyButtonListener charges the same discounted amount
			// that discountPrice displays.
			price = GameController.utils.GetPriceWithDiscount(pack.resPrice.count, data.discount);
			discountPrice.Init(new UseResource
			{
				type = pack.resPrice.type,
				count = price
			});
		}

		private void FillVideoPlate()
		{
			resourceButton.SetActive(false);
			discountContainer.SetActive(false);
			// A usable video shows only the active button; otherwise the disabled button is shown
			// and the label or countdown below replaces it.
			if (GameController.VideoController.CanUseFromPool())
			{
				videoButton.SetActive(true);
				disableVideoButton.SetActive(false);
			}
			else
			{
				videoButton.SetActive(false);
				disableVideoButton.SetActive(true);
				timerContainer.SetActive(false);
				((Component)defaultLabel).gameObject.SetActive(true);
				if (!GameController.VideoController.CanUseFromPool())
				{
					if (GameController.VideoController.CanUseFromPoolWithoutNetworkCheck())
					{
						timerContainer.SetActive(true);
					}
					else
					{
						timerContainer.SetActive(false);
					}
					((Component)defaultLabel).gameObject.SetActive(false);
					FillTimeLabel();
				}
			}
			((Component)countDrawer).gameObject.SetActive(false);
			((Component)resourcesLocale).gameObject.SetActive(true);
			// The label is fixed at 1 and does not follow the reward that AddAward actually grants
			// from ResourceConfig.
			resourcesLocale.SetParams(1);
		}

		private void FillTimeLabel()
		{
			if (!timerContainer.activeSelf)
			{
				timerContainer.SetActive(true);
			}
			// Remaining lock time in seconds. For example, an end of 5000 and a current time of
			// 4910 leave 90, which TimeConverter splits into the hours, minutes and seconds
			// parameters.
			int seconds = GameController.UserData.energyVideoData.endLockInterval - GameController.CurrentUnixTime;
			timeConverter = new TimeConverter(seconds);
			timeLabel.SetParams(timeConverter.Hours, timeConverter.Minutes, timeConverter.Seconds);
		}

		public void BuyButtonListener()
		{
			SoundsController.instance.PlaySound(SoundEvent.buy);
			// Resource path: charges the discounted price from FillResourcesPlate and grants the
			// pack content, so content must be non-null here.
			if (!data.isEnergy)
			{
				UseResource resourcePrice = new UseResource
				{
					type = pack.resPrice.type,
					count = price
				};
				ProcessBuyResource(resourcePrice, new UseResource
				{
					type = content.typeResource,
					count = content.count
				});
			}
			else
			{
				// Energy path: charges the configured energy price with no discount and grants
				// energyCount energy.
				ProcessBuyResource(data.energyPrice.price, new UseResource
				{
					type = TypeResources.Energy,
					count = data.energyCount
				});
			}
		}

		/// <summary>
		/// The parameters shadow the fields price and content; inside this method both names refer
		/// to the arguments.
		/// </summary>
		private void ProcessBuyResource(UseResource price, UseResource content)
		{
			if (GameController.ResourceController.CanUseResource(price))
			{
				GameController.ResourceController.UseResource(price);
				GameController.ResourceController.AddResource(content);
				// Records the amount spent in the player's purchase data.
				GameController.UserData.purchaseData.UpdateResourcePaymentData(price.count);
				data.ClickAction.SafeInvoke();
				// Analytics are keyed by the granted resource type; any type other than these
				// three sends no events.
				switch (content.type)
				{
				case TypeResources.Details:
					GAHelper.Instance.DesignEvent("BucksSpent", "GearsBuy", pack.id.ToString());
					GAHelper.Instance.DesignEvent("GearsBought", "MiniBank", data.placeEntity, pack.id.ToString());
					break;
				case TypeResources.Energy:
					GAHelper.Instance.DesignEvent("BucksSpent", "EnergyBuy", pack.id.ToString());
					GAHelper.Instance.DesignEvent("EnergyBought", "MiniBank", data.placeEntity, pack.id.ToString());
					break;
				case TypeResources.Credits:
					GAHelper.Instance.DesignEvent("BucksSpent", "CreditsBuy", pack.id.ToString());
					GAHelper.Instance.DesignEvent("CreditsBought", "MiniBank", data.placeEntity, pack.id.ToString());
					break;
				}
			}
			else
			{
				// Opens the mini bank for the missing currency; ToString("g") gives the enum
				// member name, so the source tag reads "minibank_" plus that name.
				GameController.utils.ShowMiniBank(price, "minibank_" + price.type.ToString("g"), false, null);
			}
		}

		public void WatchVideoButton()
		{
			// The button is disabled while the video plays so a second tap cannot stack
			// subscriptions; both the complete and skip handlers remove both subscriptions and
			// re-enable the button.
			videoButton.GetComponent<Button>().interactable = false;
			GameController.VideoController.OnCompleteVideo += OnCompleteVideo;
			GameController.VideoController.OnSkippedVideo += OnSkippedVideo;
			GameController.VideoController.Show();
		}

		private void OnSkippedVideo()
		{
			GameController.VideoController.OnCompleteVideo -= OnCompleteVideo;
			GameController.VideoController.OnSkippedVideo -= OnSkippedVideo;
			videoButton.GetComponent<Button>().interactable = true;
		}

		private void OnCompleteVideo()
		{
			GameController.VideoController.OnCompleteVideo -= OnCompleteVideo;
			GameController.VideoController.OnSkippedVideo -= OnSkippedVideo;
			videoButton.GetComponent<Button>().interactable = true;
			// The reward is granted only on a completed video, never on a skip.
			AddAward();
		}

		private void AddAward()
		{
			// The reward comes from ResourceConfig.videoResource, not from the plate data.
			GameController.ResourceController.AddResource(GameController.ConfigManager.ResourceConfig.videoResource.reward);
			GAHelper.Instance.DesignEvent("EnergyBought_Video", "MiniBank", data.placeEntity);
		}

		public void DisableButtonlistener()
		{
			// The disabled video button only shows a toast notification.
			GameController.instance.ShowNotification("MiniBank_Energy_Toast");
		}
	}
}
