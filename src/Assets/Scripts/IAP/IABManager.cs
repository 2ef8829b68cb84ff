/*
 * Wraps the Prime31 Google Play billing plugin as a lazily created singleton. The constructor
 * starts billing with the configured key. Once billing is reported as supported, it subscribes to
 * the purchase, consume and inventory events and marks itself ready. Inventory queries fill a
 * cache of store products and owned purchases, and Purchase accepts only cached products. The
 * result of the one pending purchase goes to the callbacks stored by the last Purchase call.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using Prime31;
using UnityEngine;

namespace Assets.Scripts.IAP
{
	public class IABManager
	{
		private IABManager()
		{
			GoogleIABManager.billingSupportedEvent += InitCompleteCallback;
			GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedvent;
			GoogleIAB.init(GameController.ConfigManager.IAPConfig.androidBillingKey);
			GoogleIAB.enableLogging(Debug.isDebugBuild);
		}

		private static IABManager _instance;

		private bool _isInited;

		public static IABManager Instance
		{
			get { return _instance ?? (_instance = new IABManager()); }
		}

		private void InitCompleteCallback()
		{
			Debug.Log("Init Google Complete");
			// Unsubscribing here means a later billing-supported event cannot attach the handlers
			// below a second time.
			GoogleIABManager.billingSupportedEvent -= InitCompleteCallback;
			GoogleIABManager.consumePurchaseSucceededEvent += transaction => CompleteConsume(transaction, true);
			// The failure events ignore their arguments and pass null, so the failure paths name
			// the product through _currentProduct.
			GoogleIABManager.consumePurchaseFailedEvent += transaction => CompleteConsume(null, false);
			GoogleIABManager.purchaseSucceededEvent += transaction => CompletePurchase(transaction, true);
			GoogleIABManager.purchaseFailedEvent += (str, transaction) => CompletePurchase(null, false);
			GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailed;
			_isInited = true;
		}

		private void QueryInventoryFailed(string message)
		{
			Debug.Log("query inventory failed ==> " + message);
		}

		private void BillingNotSupportedvent(string message)
		{
			Debug.Log("billing not supported => " + message);
		}

		private List<GoogleSkuInfo> _currentProducts;

		private List<GoogleSkuInfo> CurrentProducts
		{
			get { return _currentProducts ?? (_currentProducts = new List<GoogleSkuInfo>()); }
			set { _currentProducts = value; }
		}

		private List<GooglePurchase> _currentPurchaseProducts;

		public List<GooglePurchase> CurrentPurchaseProducts
		{
			get { return _currentPurchaseProducts ?? (_currentPurchaseProducts = new List<GooglePurchase>()); }
			set { _currentPurchaseProducts = value; }
		}

		private Action _onCompleteGetData;

		public void GetProductData(List<string> products, Action onComplete = null)
		{
			// Before init, the query waits for the billing-supported event. The success handler
			// removes itself after one result, and only the callback from the latest call is kept.
			if (!_isInited)
				GoogleIABManager.billingSupportedEvent += () => GoogleIAB.queryInventory(products.ToArray());
			else
				GoogleIAB.queryInventory(products.ToArray());
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			_onCompleteGetData = onComplete;
		}

		private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			Prime31.Utils.logObject(purchases);
			Prime31.Utils.logObject(skus);
			Debug.Log(purchases);
			Debug.Log(skus);
			// Products accumulate across queries, adding only skus not already contained, while
			// owned purchases are replaced by the new list.
			CurrentProducts.AddRange(skus.FindAll(e => !CurrentProducts.Contains(e)));
			CurrentPurchaseProducts = purchases;
			if (_onCompleteGetData != null)
				_onCompleteGetData();
			_onCompleteGetData = null;
		}

		private void CompleteConsume(GooglePurchase purchase, bool completed)
		{
			Debug.Log("Complete Consume : " + completed);
			if (completed)
			{
				// A consumed product leaves the owned list, so ProductAlreadyPurchased and
				// IsUnusedProduct stop reporting it.
				CurrentPurchaseProducts.RemoveAll(googlePurchase => googlePurchase.productId == purchase.productId);
			}
			else
			{
				Debug.LogWarning("Fail to consume product " + _currentProduct);
			}
		}

		void CompletePurchase(GooglePurchase purchase, bool completed)
		{
			Debug.Log("Complete Purchase:" + completed);
			if (completed)
			{
				if (_onCompletePurchase != null)
				{
					var currentPayProduct = GetProduct(purchase.productId);
					// A purchase of a product missing from the cache is turned into the failure
					// path, which calls the failure callback.
					if (currentPayProduct == null)
					{
						CompletePurchase(null, false);
						return;
					}
					_onCompletePurchase(purchase.productId, purchase.signature, purchase.originalJson);
					// Only the success callback is cleared here; the failure callback stays set
					// until a failure occurs or the next Purchase call.
					_onCompletePurchase = null;
				}
			}
			else
			{
				if (purchase != null)
				{
					if (purchase.originalJson != null)
						Debug.Log("Fail to purchase product " + _currentProduct + " => " + purchase.originalJson);
					else
						Debug.Log("Fail to purchase product " + _currentProduct);
				}
				else
				{
					Debug.Log("Fail to purchase product " + _currentProduct);
				}
				if (_onFailedPurchase != null)
				{
					_onFailedPurchase(_currentProduct);
					_onFailedPurchase = null;
				}
			}
		}

		public void ConsumeProduct(string product)
		{
			GoogleIAB.consumeProduct(product);
		}

		private Action<string, string, string> _onCompletePurchase;
		private Action<string> _onFailedPurchase;

		private string _currentProduct;

		public void Purchase(string product, string developerPayload, Action<string, string, string> onComplete, Action<string> onFailed, Action onPurchaseNotValid = null)
		{
			// Unknown products never reach the store: only onPurchaseNotValid runs, and the stored
			// callbacks stay unchanged.
			if (CurrentProducts == null || GetProduct(product) == null)
			{
				if (onPurchaseNotValid != null)
					onPurchaseNotValid();
				return;
			}
			// These fields hold a single pending purchase, so a second Purchase before the first
			// finishes overwrites its callbacks and product.
			_onCompletePurchase = onComplete;
			_onFailedPurchase = onFailed;
			_currentProduct = product;
			var googleProduct = GetProduct(product);
			GoogleIAB.purchaseProduct(googleProduct.productId, developerPayload);
		}

		public bool ProductAlreadyPurchased(string product)
		{
			return GetPurchase(product) != null;
		}

		public GooglePurchase GetPurchase(string product)
		{
			return CurrentPurchaseProducts.Find(p => p.productId == product);
		}

		public GoogleSkuInfo GetProduct(string product)
		{
			return CurrentProducts.Find(p => p.productId == product);
		}

		public void RetryProduct(string bundleId, Action<string> completeAction)
		{
			// Calls completeAction with the first owned purchase of that id; if none is cached, it
			// is never called.
			foreach (var purchase in CurrentPurchaseProducts)
			{
				if (purchase.productId == bundleId)
				{
					completeAction(purchase.productId);
					return;
				}
			}
		}

		public void IsUnusedProduct(string productId, Action<bool> completeAction)
		{
			// Reports true when the cached owned-purchase list holds the product and false
			// otherwise, always calling completeAction exactly once.
			foreach (var purchase in CurrentPurchaseProducts)
			{
				if (purchase.productId == productId)
				{
					completeAction(true);
					return;
				}
			}
			completeAction(false);
		}
	}
}
