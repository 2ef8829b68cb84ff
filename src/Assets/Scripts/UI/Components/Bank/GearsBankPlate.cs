/*
 * A bank plate that sells a resource pack for in-game currency. Init draws the plate and redraws
 * it on every resource change until Destroy unsubscribes. DrawPlate looks up the pack by id and
 * shows its content, the original price and the discounted price. BuyButtonListener spends the
 * discounted price if the player can afford it, adds the pack content, records the payment, fires
 * callbacks and analytics, and redraws; otherwise it opens the mini bank for the missing currency.
 */
using System;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components.Bank
{
	public class GearsBankPlate : MonoBehaviour, IBankPlate
	{
		public void Destroy()
		{
			// Clearing savedState and unsubscribing stop the plate from reacting after removal, so
			// each Init needs a matching Destroy.
			this.data.savedState = null;
			GameController.ResourceController.OnResourceChanged -= new Action<TypeResources>(this.OnResourceChanged);
		}

		public void Init(PlateData data)
		{
			// The as cast yields null for any other PlateData type, so the plate relies on
			// receiving a SoftPlateData.
			this.data = (data as SoftPlateData);
			this.DrawPlate();
			GameController.ResourceController.OnResourceChanged += new Action<TypeResources>(this.OnResourceChanged);
			base.GetComponent<RectTransform>().localScale = Vector3.one;
		}

		private void OnResourceChanged(TypeResources typeResources)
		{
			if (base.gameObject != null)
			{
				this.DrawPlate();
			}
		}

		private void DrawPlate()
		{
			this.icon.sprite = GameController.IconsManager.GetIcon(this.data.icon);
			this.icon.SetNativeSize();
			this.DiscountLabel.SetParams(new object[]
			{
				this.data.discount
			});
			this.pack = GameController.ConfigManager.IAPConfig.GetSoftPackWithId(this.data.id);
			// Only the NewResource entry of the pack is displayed. If it is missing, the count
			// widgets keep their previous state.
			this.content = this.pack.GetPack(IAPType.NewResource);
			if (this.content != null)
			{
				this.countDrawer.Draw(new UseResource
				{
					type = this.content.typeResource,
					count = this.content.count
				});
				this.resourcesLocale.SetParams(new object[]
				{
					this.content.count
				});
				// Details counts are drawn by the ResourceDrawer, while other resource types show
				// the count through the localized label.
				if (this.content.typeResource == TypeResources.Details)
				{
					this.countDrawer.gameObject.SetActive(true);
					this.resourcesLocale.gameObject.SetActive(false);
				}
				else
				{
					this.countDrawer.gameObject.SetActive(false);
					this.resourcesLocale.gameObject.SetActive(true);
				}
			}
			this.startPrice.Init(this.pack.resPrice);
			// price is the discounted count computed by utils, and it is the amount
			// BuyButtonListener charges and records; startPrice shows the undiscounted amount.
			this.price = GameController.utils.GetPriceWithDiscount(this.pack.resPrice.count, this.data.discount);
			this.discountPrice.Init(this.pack.resPrice.type, this.price);
		}

		public void BuyButtonListener()
		{
			SoundsController.instance.PlaySound(SoundEvent.buy);
			if (GameController.ResourceController.CanUseResource(this.pack.resPrice.type, this.price))
			{
				GameController.ResourceController.UseResource(this.pack.resPrice.type, this.price);
				GameController.ResourceController.AddResource(this.content.typeResource, this.content.count);
				GameController.UserData.purchaseData.UpdateResourcePaymentData(this.price);
				Extensions.SafeInvoke(this.data.ClickAction);
				Extensions.SafeInvoke(PaymentHelper.Instance.BuyGears);
				// Analytics events are sent only for Details, Energy and Credits content; other
				// resource types log nothing here.
				switch (this.content.typeResource)
				{
				case TypeResources.Details:
					GAHelper.Instance.DesignEvent(new string[]
					{
						"BucksSpent",
						"GearsBuy",
						this.pack.id.ToString()
					});
					GAHelper.Instance.DesignEvent(new string[]
					{
						"GearsBought",
						"MainBank",
						this.pack.id.ToString()
					});
					break;
				case TypeResources.Energy:
					GAHelper.Instance.DesignEvent(new string[]
					{
						"BucksSpent",
						"EnergyBuy",
						this.pack.id.ToString()
					});
					GAHelper.Instance.DesignEvent(new string[]
					{
						"EnergyBought",
						"MainBank",
						this.pack.id.ToString()
					});
					break;
				case TypeResources.Credits:
					GAHelper.Instance.DesignEvent(new string[]
					{
						"BucksSpent",
						"CreditsBuy",
						this.pack.id.ToString()
					});
					GAHelper.Instance.DesignEvent(new string[]
					{
						"CreditsBought",
						"MainBank",
						this.pack.id.ToString()
					});
					break;
				}
				this.DrawPlate();
			}
			else
			{
				// savedState receives true before the mini bank opens. The mini bank asks for
				// exactly the discounted amount in the pack's price currency, tagged "minibank_"
				// plus the enum name of that currency.
				Extensions.SafeInvoke<bool>(this.data.savedState, true);
				GameController.utils.ShowMiniBank(new UseResource
				{
					type = this.pack.resPrice.type,
					count = this.price
				}, "minibank_" + this.pack.resPrice.type.ToString("g"), false, null);
			}
		}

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

		private SoftPlateData data;

		private PackContent content;

		private NonRealMoneyItem pack;

		private int price;
	}
}
