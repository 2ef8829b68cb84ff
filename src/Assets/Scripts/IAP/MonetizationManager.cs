/*
 * Lazily created singleton facade for the store; product data, purchases and prices all go through
 * the Google billing manager. Purchase folds three outcomes into one callback. Success passes the
 * product id, signature and original JSON, while failure and an unknown product pass the product
 * with a null signature and JSON.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Assets.Scripts.IAP
{
	public class MonetizationManager
	{
		private static MonetizationManager _instance;

		public static MonetizationManager Instance
		{
			get
			{
				return _instance ?? (_instance = new MonetizationManager
				{
					_skManager = SKManager.Instance,
					_iabManager = IABManager.Instance
				});
			}
		}

		private SKManager _skManager;
		private IABManager _iabManager;

		public void GetProductData(List<string> products, Action onComplete = null)
		{
			_iabManager.GetProductData(products, onComplete);
		}

		public void Purchase(string product, Action<string, string, string> onComplete, string developerPayload = null)
		{
			Debug.Log("call purchase method");
			_iabManager.Purchase(product, developerPayload, (s1, signature, json) =>
			{
				onComplete(s1, signature, json);
			}, s2 => onComplete(s2, null, null), () => onComplete(product, null, null));
		}

		public bool ProductIsExists(string product)
		{
			return _iabManager.GetProduct(product) != null;
		}

		public string GetProductCurrency(string product)
		{
			var googleProduct = _iabManager.GetProduct(product);
			if (googleProduct != null)
				return googleProduct.priceCurrencyCode;
			return null;
		}

		public float GetNewProductPrice(string product)
		{
			// The config price is looked up even when a store price exists. The store price wins
			// and is rounded to two decimals, so 1.994 becomes 1.99.
			var productValue = (float)GameController.ConfigManager.IAPConfig.GetPackWithBundle(product).price;
			var price = _iabManager.GetProduct(product);
			return price == null ? productValue : (float) Math.Round(price.GetPrice(), 2);
		}

		public string GetProductFormattedPrice(string product)
		{
			var price = _iabManager.GetProduct(product);
			// A store price shows as the rounded amount and currency code joined by a space; the
			// config fallback is the bare number.
			if (price != null)
				return (Math.Round(price.GetPrice(), 2) + " " + price.priceCurrencyCode);
			return GameController.ConfigManager.IAPConfig.GetPackWithBundle(product).price.ToString();
		}
	}
}
