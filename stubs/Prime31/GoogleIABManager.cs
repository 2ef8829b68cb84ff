// Stand-in for Prime31's GoogleIABManager: the static events through which the billing plug-in answers.
// Answers queued by GoogleIAB are raised on a later frame by a hidden "prime[31]" object (as the plug-in's
// own manager object does); without a running player loop they can be raised with DispatchPending().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		private static readonly Queue<Action> pending = new Queue<Action>();
		private static GoogleIABManager instance;

		internal static void Post(Action answer)
		{
			lock (pending)
				pending.Enqueue(answer);
			if (instance == null)
			{
				var go = new GameObject("prime[31]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GoogleIABManager>();
			}
		}

		// Raises every queued answer now (tests without a player loop).
		public static void DispatchPending()
		{
			while (true)
			{
				Action next;
				lock (pending)
				{
					if (pending.Count == 0)
						return;
					next = pending.Dequeue();
				}
				next();
			}
		}

		private void Update()
		{
			DispatchPending();
		}

		private void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
		internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
		internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
		internal static void RaiseConsumeSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
	}
}
