/*
 * A real-money bank plate. Init casts the data to IapPlateData and Draw looks up the IAP config
 * item by id, then selects the black or gold look and fills the icon, price button, count and
 * bonus widgets. BuyButtonListener subscribes to PaymentHelper's completion event and then starts
 * the purchase. The completion handler unsubscribes on any result and, on success, logs analytics
 * and invokes the data's CompletePayment callback. Update sends the remaining action time to the
 * price button every frame while a bank action is active.
 */
using System;
using Assets.Scripts.Ads;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Bank
{
	public class MiniBankPlate : MonoBehaviour, IBankPlate
	{
		[SerializeField]
		private GameObject blackPlate;

		[SerializeField]
		private GameObject goldPlate;

		[SerializeField]
		private Image packIcon;

		[SerializeField]
		private CountResizer countResizer;

		[SerializeField]
		private GameObject BlackBonusContainer;

		[SerializeField]
		private UILocale BlackBonusLabel;

		[SerializeField]
		private CurrencySymbolVisualize BlackValue;

		[SerializeField]
		private UILocale BlackPercent;

		[SerializeField]
		private CurrencySymbolVisualize GoldValue;

		[SerializeField]
		private GameObject GoldBonusContainer;

		[SerializeField]
		private UILocale GoldBonusLabel;

		[SerializeField]
		private UILocale GoldPercent;

		[SerializeField]
		private BucksByButton bucksButton;

		[SerializeField]
		private UILocale countLabel;

		[SerializeField]
		private GameObject discountContainer;

		[SerializeField]
		private UILocale discountLabel;

		private IapPlateData data;

		private IAPConfigItem packItem;

		private PackContent content;

		public void Destroy()
		{
			data.savedState = null;
		}

		public void Init(PlateData data)
		{
			// The caller must pass an IapPlateData; the as cast gives null for any other
			// PlateData.
			this.data = data as IapPlateData;
			((Transform)GetComponent<RectTransform>()).localScale = Vector3.one;
			Draw();
		}

		private void Draw()
		{
			packIcon.sprite = GameController.IconsManager.GetIcon(data.icon);
			packIcon.SetNativeSize();
			// packItem is kept for BuyButtonListener and OnCompletePayment, which read its id.
			packItem = GameController.ConfigManager.IAPConfig.GetPackWithId(data.id);
			SetGoldView(data.isGold);
			SetInfoView(data.isGold, data.bonusType, data.discount);
			bucksButton.SetPrice(packItem.bundleId);
			// The count shown comes from the first content entry, so the pack config needs at
			// least one.
			countLabel.SetParams(packItem.content[0].count);
		}

		private void SetInfoView(bool isGold, BonusType bonusType, float discount)
		{
			// Every bonus widget is hidden first so that only the one chosen by the switch below
			// ends up visible.
			BlackBonusContainer.SetActive(false);
			((Component)BlackValue).gameObject.SetActive(false);
			((Component)BlackPercent).gameObject.SetActive(false);
			((Component)GoldValue).gameObject.SetActive(false);
			GoldBonusContainer.SetActive(false);
			((Component)GoldPercent).gameObject.SetActive(false);
			if (discount > 0f)
			{
				discountContainer.SetActive(true);
			}
			else
			{
				discountContainer.SetActive(false);
			}
			// The discount is a fraction and is shown as a percentage, e.g. 0.25 becomes 25; the
			// label is filled even when its container is hidden.
			discountLabel.SetParams(discount * 100f);
			switch (bonusType)
			{
			// The plain Bonus type shows no extra value or percent widget.
			case BonusType.Bonus:
				GoldBonusContainer.SetActive(false);
				BlackBonusContainer.SetActive(false);
				break;
			case BonusType.Percent:
				if (isGold)
				{
					((Component)GoldPercent).gameObject.SetActive(true);
					GoldPercent.SetParams(discount * 100f);
				}
				else
				{
					((Component)BlackPercent).gameObject.SetActive(true);
					BlackPercent.SetParams(discount * 100f);
				}
				break;
			case BonusType.Value:
				// The store currency code is mapped to a symbol through the parallel CurrencyCode
				// and CurrencySymbol lists, e.g. a code at index 2 becomes CurrencySymbol[2]; an
				// unknown code is kept as is, and an empty result falls back to "$".
				string text = Assets.Scripts.IAP.MonetizationManager.Instance.GetProductCurrency(packItem.bundleId);
				int num = GameController.ConfigManager.IAPConfig.CurrencyCode.IndexOf(text);
				if (num != -1)
				{
					text = GameController.ConfigManager.IAPConfig.CurrencySymbol[num];
				}
				if (string.IsNullOrEmpty(text))
				{
					text = "$";
				}
				if (isGold)
				{
					((Component)GoldValue).gameObject.SetActive(true);
					GoldValue.SetPrice(text, packItem.value);
				}
				else
				{
					((Component)BlackValue).gameObject.SetActive(true);
					BlackValue.SetPrice(text, packItem.value);
				}
				break;
			}
		}

		private void SetGoldView(bool gold)
		{
			// Enable receives true only for a gold plate, and only while a bank action is active.
			bucksButton.Enable(gold);
			blackPlate.SetActive(!gold);
			goldPlate.SetActive(gold);
			// Resize receives true for black plates and false for gold ones.
			countResizer.Resize(!gold);
			if (!GameController.BankController.ActionController.IsActiveAction() && gold)
			{
				bucksButton.Enable(false);
			}
		}

		public void BuyButtonListener()
		{
			SoundsController.instance.PlaySound(SoundEvent.buy);
			GameController.BankController.BuyCoinInBank.SafeInvoke();
			// Subscribing before BuyPackage ensures that a completion raised during the call is
			// not missed.
			PaymentHelper.Instance.OnCompletePayment += OnCompletePayment;
			PaymentHelper.Instance.BuyPackage(packItem.id, new AdditionalPaymentInfo
			{
				isOffer = false,
				offerId = -1,
				type = ForcePointTriggerType.None
			});
		}

		private void OnCompletePayment(bool result, string package)
		{
			// Unsubscribing first means each click handles exactly one completion, whether it
			// succeeds or fails.
			PaymentHelper.Instance.OnCompletePayment -= OnCompletePayment;
			if (result)
			{
				GAHelper.Instance.DesignEvent("BuyBankPosition", packItem.id);
				if (data != null)
				{
					data.CompletePayment.SafeInvoke();
				}
			}
		}

		private void Update()
		{
			if (data != null && GameController.BankController.ActionController.IsActiveAction())
			{
				// Seconds left in the bank action; a negative value, e.g. an end of 100 at time
				// 160, leaves the button's time unchanged.
				int num = GameController.UserData.purchaseData.dropData.endActionTime - GameController.CurrentUnixTime;
				if (num >= 0)
				{
					bucksButton.SetTime(num);
				}
			}
		}
	}
}
