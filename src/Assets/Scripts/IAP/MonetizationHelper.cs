/*
 * Static entry point for buying a pack and reporting the result. PurchaseItemWithPreloader starts
 * a store purchase with the current tick count as developer payload. A completed purchase goes to
 * the IAP manager for validation, whose outcome returns through OnSuccessValidation or
 * OnFailValidation. Every end state raises OnPurchase with a success flag and the purchase data,
 * and hides the payment screen.
 */
using System;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.IAP
{
	public static class MonetizationHelper
	{
		public static event Action<bool, ValidateItem> OnPurchase;

		public static void PurchaseItemWithPreloader(string package, AdditionalPaymentInfo additionalInfo)
		{
			Debug.Log("call monetization helper");
			MonetizationManager.Instance.Purchase(package, (bundle, keyForValidate, responseJson) =>
			{
				OnCompletePurchase(bundle, keyForValidate, responseJson, additionalInfo);
			}, DateTime.Now.Ticks.ToString());
		}

		#region EventHandler

		private static void OnCompletePurchase(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info)
		{
			Debug.Log("complete purchase");
			if (Debug.isDebugBuild)
			{
				Debug.Log(productId);
				Debug.Log(keyForValidate);
				Debug.Log(responseJson);
			}
			// A null key is how MonetizationManager reports a failed or invalid purchase, so this
			// branch ends the flow without validation.
			if (keyForValidate != null)
			{
				GameController.IapManager.ValidatePurchase(productId, keyForValidate, responseJson, info);
			}
			else
			{
				Debug.Log("Can't purchase item " + productId);
				GAHelper.Instance.DesignEvent("CanceledOrErrorPayment", productId);
				OnPurchase.SafeInvoke(false, new ValidateItem(productId, keyForValidate, responseJson, info));
				PaymentScreen.Instance.Hide();
			}
		}

		public static void OnSuccessValidation(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info)
		{
			Debug.Log("complete validation");
			// Here the screen is hidden before listeners hear of success, whereas the failure
			// paths raise the event first.
			PaymentScreen.Instance.Hide();
			OnPurchase.SafeInvoke(true, new ValidateItem(productId, keyForValidate, responseJson, info));
		}

		public static void OnFailValidation(string productId, string keyForValidate, string responseJson, AdditionalPaymentInfo info)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log(string.Format("Invalid inap validation: ProductId = {0}\n" +
				                         " keyForValidate = {1}", productId, keyForValidate));
			}
			GAHelper.Instance.DesignEvent("InvalidValidate", productId);
			OnPurchase.SafeInvoke(false, new ValidateItem(productId, keyForValidate, responseJson, info));
			PaymentScreen.Instance.Hide();
		}

		#endregion
	}
}
