/*
 * A promo offer panel. Init picks the offer config, with one-time offers re-fetched from
 * OfferController, and enables the image plate whose key matches. For the configured zero offer it
 * shows a free view; otherwise it shows the price and either a countdown or the number of packs
 * left, depending on byTime. Update runs while isOfferActive and swaps in the red widgets once the
 * remaining seconds drop to lastLifeTime, then marks the offer inactive when time runs out.
 * OnDisable resets the red-state flags and, if the offer has expired, tells OfferController to end
 * it. A click buys through either the one-time or the regular offer path.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Ads;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.IAP;
using UnityEngine;

namespace Assets.Scripts.UI.Components.Bank
{
	public class OfferPanel : BasePromoBankPanel
	{
		[SerializeField]
		private UILocale timer;

		[SerializeField]
		private UILocale redTimer;

		[SerializeField]
		private UILocale leftAmount;

		[SerializeField]
		private UILocale redAmount;

		[SerializeField]
		private UILocale price;

		[SerializeField]
		private GameObject giftImage;

		[SerializeField]
		private GameObject amountContainer;

		[SerializeField]
		private GameObject priceContainer;

		[SerializeField]
		private GameObject timerComntainer;

		[SerializeField]
		private GameObject noAdsIcon;

		[SerializeField]
		private GameObject freeLabel;

		[SerializeField]
		private GameObject greenNotification;

		[SerializeField]
		private GameObject redNotification;

		[SerializeField]
		private List<OneOfferPlate> offerImages;

		private float currentDecrementTime;

		private string description;

		private int endOfferTime;

		private OfferConfig currentOffer;

		public bool isOfferActive;

		private bool isItOneTimeOffer;

		private bool isRedTimerInit;

		private bool isRedValueInit;

		public void Init(OfferConfig offer, int endTime, bool oneTimeOffer)
		{
			// One-time offers are replaced by OfferController's entry for the same Id; everything
			// below reads currentOffer.
			if (!oneTimeOffer)
			{
				currentOffer = offer;
			}
			else
			{
				currentOffer = GameController.OfferController.GetOneTimeOffer(offer.Id);
			}
			string offerImage = GameController.OfferController.GetOfferImage(currentOffer.Id);
			for (int i = 0; i < offerImages.Count; i++)
			{
				// Only plates whose offerImage string equals the controller's image key are shown;
				// if none match, all are hidden.
				if (offerImages[i].offerImage == offerImage)
				{
					((Component)offerImages[i]).gameObject.SetActive(true);
				}
				else
				{
					((Component)offerImages[i]).gameObject.SetActive(false);
				}
			}
			// The zero-offer test uses the passed offer's Id and returns before isOfferActive is
			// set, so Update runs no countdown for it.
			if (offer.Id == GameController.ConfigManager.IAPConfig.IdOfZeroOffer)
			{
				InitZeroOffer();
				return;
			}
			isOfferActive = true;
			// freeLabel is hidden only when a reference is assigned.
			if ((UnityEngine.Object)freeLabel != (UnityEngine.Object)null)
			{
				freeLabel.SetActive(false);
			}
			isItOneTimeOffer = oneTimeOffer;
			noAdsIcon.SetActive(false);
			greenNotification.SetActive(true);
			redNotification.SetActive(false);
			// endTime is in Unix seconds and is compared with CurrentUnixTime in Update.
			endOfferTime = endTime;
			SetPrice();
			// Timed offers show a countdown; the others show how many packages are left.
			if (currentOffer.byTime)
			{
				amountContainer.SetActive(false);
				timerComntainer.SetActive(true);
				((Component)timer).gameObject.SetActive(true);
				((Component)redTimer).gameObject.SetActive(false);
				giftImage.SetActive(false);
			}
			else
			{
				amountContainer.SetActive(true);
				timerComntainer.SetActive(false);
				((Component)leftAmount).gameObject.SetActive(true);
				giftImage.SetActive(true);
				priceContainer.SetActive(true);
				leftAmount.SetParams(GameController.OfferController.PackageCount);
			}
		}

		private void InitZeroOffer()
		{
			giftImage.SetActive(false);
			amountContainer.SetActive(false);
			priceContainer.SetActive(false);
			timerComntainer.SetActive(false);
			noAdsIcon.SetActive(false);
			freeLabel.SetActive(true);
		}

		private void SetPrice()
		{
			priceContainer.SetActive(true);
			// The currency symbol is resolved through the same parallel code and symbol lists as
			// the bank plates, but with no "$" fallback.
			IAPConfigItem package = GameController.OfferController.GetPackage(currentOffer.Id);
			string text = Assets.Scripts.IAP.MonetizationManager.Instance.GetProductCurrency(package.bundleId);
			int num = GameController.ConfigManager.IAPConfig.CurrencyCode.IndexOf(text);
			if (num != -1)
			{
				text = GameController.ConfigManager.IAPConfig.CurrencySymbol[num];
			}
			price.SetParams(text, Assets.Scripts.IAP.MonetizationManager.Instance.GetNewProductPrice(package.bundleId));
		}

		private void Update()
		{
			if (!isOfferActive)
			{
				return;
			}
			int num = endOfferTime - GameController.CurrentUnixTime;
			if (currentOffer.byTime)
			{
				// TimeSpan.Hours excludes whole days, e.g. 90061 seconds displays as 1:01:01.
				TimeSpan timeSpan = TimeSpan.FromSeconds(num);
				// At or below lastLifeTime the red timer takes over; e.g. with lastLifeTime 3600,
				// 1800 seconds left shows red.
				if (num <= currentOffer.lastLifeTime)
				{
					if (!isRedTimerInit)
					{
						InitRedTimer();
					}
					redTimer.SetParams(timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				}
				else
				{
					timer.SetParams(timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				}
				// After expiry, updates stop and the red timer is zeroed, overwriting the negative
				// components written just above.
				if (num < 0)
				{
					isOfferActive = false;
					isRedTimerInit = false;
					redTimer.SetParams(0, 0, 0);
				}
				return;
			}
			// Count-based offers still use the remaining time to decide the red state and the end.
			if (num <= currentOffer.lastLifeTime)
			{
				if (!isRedValueInit)
				{
					InitRedValue();
				}
				redAmount.SetParams(GameController.OfferController.PackageCount);
			}
			else
			{
				leftAmount.SetParams(GameController.OfferController.PackageCount);
			}
			if (num < 0)
			{
				isOfferActive = false;
				isRedValueInit = false;
				redAmount.SetParams(1);
			}
		}

		private void InitRedTimer()
		{
			((Component)timer).gameObject.SetActive(false);
			((Component)redTimer).gameObject.SetActive(true);
			greenNotification.SetActive(false);
			redNotification.SetActive(true);
			isRedTimerInit = true;
		}

		private void InitRedValue()
		{
			((Component)leftAmount).gameObject.SetActive(false);
			((Component)redAmount).gameObject.SetActive(true);
			greenNotification.SetActive(false);
			redNotification.SetActive(true);
			isRedValueInit = true;
		}

		private void OnDisable()
		{
			// Resetting both flags lets the red widgets be swapped in again when the panel is
			// shown next.
			isRedTimerInit = false;
			isRedValueInit = false;
			// An offer that expired while shown is ended when the panel is disabled, if the
			// controller still exists.
			if (!isOfferActive && GameController.OfferController != null)
			{
				GameController.OfferController.EndOfferByTime();
			}
		}

		public void OnClickPanel()
		{
			SoundsController.instance.PlaySound(SoundEvent.buy);
			// isItOneTimeOffer was stored by Init and routes the click to the matching buy path.
			if (isItOneTimeOffer)
			{
				GameController.OfferController.TryBuyOneTimeOffer();
			}
			else
			{
				GameController.OfferController.TryBuyOffer(ForcePointTriggerType.OfferPanelClick);
			}
		}
	}
}
