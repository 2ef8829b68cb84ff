/*
 * Lazily created singleton that starts purchases of configured packs and applies their contents
 * when the store reports a result. BuyPackage looks the pack up by id, shows the payment screen
 * and hands the bundle id to MonetizationHelper. The OnPurchase handler, subscribed in the
 * constructor, then finds the pack by bundle id, grants its content, records the price and raises
 * OnCompletePayment. Prices registered through AddLoadedInap take precedence over config prices.
 * Destroy unsubscribes and clears the singleton, so the next Instance access builds a fresh one.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.IAP
{
	public class PaymentHelper
	{
		#region Singleton

		private static PaymentHelper instance;

		public static PaymentHelper Instance
		{
			get { return instance ?? (instance = new PaymentHelper()); }
		}

		private PaymentHelper()
		{
			MonetizationHelper.OnPurchase += OnPurchase;
		}

		#endregion

		#region Events

		public event Action<bool, string> OnCompletePayment;

		public Action BuyGears;

		#endregion

		#region Fields

		private readonly Dictionary<string, LoadedIap> loadedIaps = new Dictionary<string, LoadedIap>();

		#endregion

		#region Public

		public void AddLoadedInap(LoadedIap iap)
		{
			// Keyed by bundle id; a later entry for the same bundle replaces the earlier one.
			loadedIaps[iap.bundleId] = iap;
		}

		public void BuyPackage(int iapId, AdditionalPaymentInfo info)
		{
			IAPConfigItem pack = GameController.ConfigManager.IAPConfig.GetPackWithId(iapId);
			if (pack == null)
			{
				Debug.LogErrorFormat("No pack with id {0} in the IAP config", iapId);
				// An unknown id is reported as a failure with a null bundle id, and no store call
				// is made.
				OnCompletePayment.SafeInvoke(false, null);
				return;
			}

			if (PaymentScreen.Instance != null)
				PaymentScreen.Instance.Show();
			MonetizationHelper.PurchaseItemWithPreloader(pack.bundleId, info ?? new AdditionalPaymentInfo());
		}

		public void ApplyPack(List<PackContent> content)
		{
			if (content == null)
				return;

			for (int i = 0; i < content.Count; i++)
			{
				PackContent item = content[i];
				switch (item.type)
				{
					case IAPType.NewResource:
						GameController.ResourceController.AddResource(item.typeResource, item.count);
						break;
					case IAPType.Car:
						// Adds at least one car even when count is 0 or negative; a count of 3
						// adds three cars.
						for (int j = 0; j < Math.Max(1, item.count); j++)
							GameController.ShopCarsController.AddCarsFromPackage(item.itemId);
						break;
					case IAPType.RaceRewardX2:
						GameController.UserData.inventoryData.AddBooster(BoostType.revardX2, item.count);
						break;
					case IAPType.RaceSpeedUp:
						GameController.UserData.inventoryData.AddBooster(BoostType.speedUp, item.count);
						break;
				}
			}
		}

		public void Destroy()
		{
			MonetizationHelper.OnPurchase -= OnPurchase;
			// Setting the event to null also drops every outside subscriber.
			OnCompletePayment = null;
			BuyGears = null;
			loadedIaps.Clear();
			if (instance == this)
				instance = null;
		}

		#endregion

		#region Private

		private void OnPurchase(bool success, ValidateItem item)
		{
			// A null item gives a null bundle id, which skips granting and is reported as-is.
			string bundleId = item != null ? item.ProductId : null;
			if (success && bundleId != null)
			{
				IAPConfigItem pack = GameController.ConfigManager.IAPConfig.GetPackWithBundle(bundleId);
				if (pack != null)
				{
					ApplyPack(pack.content);

					LoadedIap loaded;
					// Prefers the store price loaded for this bundle and falls back to the config
					// price.
					float price = loadedIaps.TryGetValue(bundleId, out loaded) ? loaded.price : pack.price;
					GameController.UserData.purchaseData.UpdatePaymentData(price);
				}
				else
				{
					Debug.LogErrorFormat("Bought bundle {0} is not in the IAP config", bundleId);
					// A bundle missing from the config is reported as a failure even though the
					// store reported success.
					success = false;
				}
			}

			OnCompletePayment.SafeInvoke(success, bundleId);
		}

		#endregion
	}
}
