// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB), only the members the game calls.
// No store here. init answers "billing supported"; queryInventory answers with no owned purchases and one
// sku per asked product id that the store's catalogue holds, at its catalogue price in USD: the catalogue of
// this game's store is its pack list (Configs/IAP.json, each pack's price by its bundleId). A purchase fails (unpaid,
// purchaseFailedEvent) unless a test's own call sets it to answer paid with GoogleIAB.SetAnswerPaid(true).
// Answers come as the plug-in's do: on a later frame, through the GoogleIABManager events.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		private static bool answerPaid;
		private static bool logging;
		private static int orderCounter;

		// Test hook: purchases succeed (paid) when true, fail when false (the default).
		public static void SetAnswerPaid(bool paid) { answerPaid = paid; }

		private const string CurrencyCode = "USD";

		// Keys the game initialised billing with (for tests).
		public static string PublicKey { get; private set; }

		// Products consumed so far (for tests).
		public static readonly List<string> ConsumedProducts = new List<string>();

		public static void init(string publicKey)
		{
			PublicKey = publicKey;
			Log("init");
			GoogleIABManager.Post(() => GoogleIABManager.RaiseBillingSupported());
		}

		public static void enableLogging(bool shouldEnable) { logging = shouldEnable; }

		public static void queryInventory(string[] skus)
		{
			Log("queryInventory " + string.Join(",", skus ?? new string[0]));
			var infos = new List<GoogleSkuInfo>();
			var catalogue = (JArray)JObject.Parse(Resources.Load<TextAsset>("Configs/IAP").text)["PackList"];
			if (skus != null)
			{
				foreach (var sku in skus)
				{
					var product = catalogue.FirstOrDefault(p => (string)p["bundleId"] == sku);
					if (product == null)
						continue;
					long priceMicros = (long)Math.Round((double)product["price"] * 1000000);
					infos.Add(new GoogleSkuInfo
					{
						productId = sku,
						title = sku,
						priceCurrencyCode = CurrencyCode,
						priceAmountMicros = priceMicros,
						price = (priceMicros / 1000000.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + CurrencyCode
					});
				}
			}
			GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), infos));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			Log("purchaseProduct " + sku + " paid=" + answerPaid);
			if (!answerPaid)
			{
				GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("User canceled", 1));
				return;
			}
			orderCounter++;
			var order = new Dictionary<string, object>
			{
				{ "orderId", "TEST." + orderCounter },
				{ "packageName", "stand-in" },
				{ "productId", sku },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "developerPayload", developerPayload },
				{ "purchaseToken", "test-token-" + orderCounter }
			};
			var purchase = new GooglePurchase
			{
				productId = sku,
				orderId = "TEST." + orderCounter,
				originalJson = JsonConvert.SerializeObject(order),
				signature = "test-signature"
			};
			GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
		}

		public static void consumeProduct(string sku)
		{
			Log("consumeProduct " + sku);
			ConsumedProducts.Add(sku);
			GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumeSucceeded(new GooglePurchase { productId = sku }));
		}

		private static void Log(string message)
		{
			if (logging)
				Debug.Log("[GoogleIAB stand-in] " + message);
		}
	}
}
