/*
 * Helper methods for the game layer: Unix time conversion, Android API level parsing, and opening
 * the mini bank, message box and loading-bundle windows. Also social and mobile auth entry points,
 * price and reward maths, child cleanup and TTX slot filling. Every method is an instance member,
 * yet none keeps state beyond the constants; they forward to GameController, WindowManager and
 * other singletons.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.ProfileSync;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.IAP;
using Assets.Scripts.Social;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.WindowData;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Engine
{
	public class Utils
	{
		#region Fields

		/// <summary>
		/// Localization keys for the header and body of the message boxes opened below.
		/// </summary>
		private const string LOADING_BUNDLE_HEADER = "MessageBox_Header_LoadingBundle";
		private const string LOADING_BUNDLE_BODY = "MESSAGE_BOX_LOADING_BUNDLE";
		private const string NO_INTERNET_HEADER = "MessageBox_Header_NoInternet";
		private const string NO_INTERNET_BODY = "NO_INTERNET_CONNECTION";
		private const string ANDROID_API_PREFIX = "API-";

		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		#endregion

		#region Time

		/// <summary>
		/// Returns seconds since the Unix epoch in UTC, with the fractional part cut off by the int
		/// cast; one day after the epoch gives 86400.
		/// </summary>
		public int ConvertToUnixTime(DateTime date)
		{
			return (int)(date.ToUniversalTime() - UnixEpoch).TotalSeconds;
		}

		public DateTime ConvertFromUnixTimestamp(int timestamp)
		{
			// Inverse of ConvertToUnixTime, except that the result is converted to local time.
			return UnixEpoch.AddSeconds(timestamp).ToLocalTime();
		}

		public DateTime GetNextWeekDay(DateTime from, DayOfWeek day)
		{
			// Gives 0..6 days forward, and the +7 keeps the dividend non-negative. From Friday (5)
			// to Monday (1): (1-5+7)%7 = 3. The same weekday gives 0, so from is returned
			// unchanged, time of day included.
			int daysToAdd = ((int)day - (int)from.DayOfWeek + 7) % 7;
			return from.AddDays(daysToAdd);
		}

		#endregion

		#region Device

		/// <summary>
		/// Reads the digit run right after "API-" in SystemInfo.operatingSystem, so text containing
		/// "API-26 " gives 26. A missing prefix, no digits, or a number too large for int all give
		/// 0.
		/// </summary>
		public int GetSDKLevel()
		{
			string os = SystemInfo.operatingSystem;
			if (string.IsNullOrEmpty(os))
			{
				return 0;
			}

			int index = os.IndexOf(ANDROID_API_PREFIX, StringComparison.Ordinal);
			if (index < 0)
			{
				return 0;
			}

			index += ANDROID_API_PREFIX.Length;
			int end = index;
			while (end < os.Length && char.IsDigit(os[end]))
			{
				end++;
			}

			int level;
			return int.TryParse(os.Substring(index, end - index), out level) ? level : 0;
		}

		#endregion

		#region Windows

		public void ShowMiniBank(UseResource resource, string place, bool isReset = false, Action onStartRace = null)
		{
			MiniBankData data = new MiniBankData
			{
				resource = resource,
				place = place,
				OnStartRace = onStartRace
			};
			WindowManager.Open(WindowId.MiniBank, data, isReset);
		}

		public bool IsNeeedLoadingAssets()
		{
			// True when the AssetBundleController reports that the assets for the current version
			// are not present.
			return !GameController.AssetBundleController.IsHaveCurrentVersionAssets();
		}

		public void ShowLoadingBundleDialog(Action onComplete, Action onCancel = null)
		{
			MessageBoxWindowData data = new MessageBoxWindowData();
			data.headerKey = LOADING_BUNDLE_HEADER;
			data.bodyKey = LOADING_BUNDLE_BODY;
			data.needOKButton = true;
			data.needCancleButton = true;
			// OK starts the bundle download and calls onComplete when it finishes; Cancel only
			// runs onCancel.
			data.OnOKClick = () => StartLoadingBundles(onComplete);
			data.OnCancelClick = onCancel;
			WindowManager.Open(WindowId.MessageBox, data);
		}

		private void StartLoadingBundles(Action onComplete)
		{
			// Marks loading as started in user data and invalidates it before handing control to
			// the LoadingScreen.
			GameController.UserData.assetsData.isLoadingAssets = true;
			GameController.UserData.assetsData.Invalidate();

			Action onLoaded = null;
			// Declared as null first so the lambda can refer to itself and unsubscribe on its
			// first call; onComplete therefore runs once per StartLoadingBundles.
			onLoaded = () =>
			{
				LoadingScreen.instance.OnCompleteBundleLoading -= onLoaded;
				onComplete.SafeInvoke();
			};
			// Subscribed before LoadingBundles starts, so a completion raised during that call is
			// still caught.
			LoadingScreen.instance.OnCompleteBundleLoading += onLoaded;
			LoadingScreen.instance.LoadingBundles();
		}

		#endregion

		#region Social

		public void SocialAuth(string socialName, Action<bool> callback, Action noInternet)
		{
			// When offline, a no-internet box is shown, noInternet is called and auth is skipped;
			// callback is never called on this path.
			if (!GameController.ConnectionChecker.IsConnected)
			{
				MessageBoxWindowData data = new MessageBoxWindowData();
				data.headerKey = NO_INTERNET_HEADER;
				data.bodyKey = NO_INTERNET_BODY;
				data.needOKButton = true;
				WindowManager.Open(WindowId.MessageBox, data);
				noInternet.SafeInvoke();
				return;
			}

			// Login runs only from Init's completion callback, so it always follows initialisation
			// for socialName.
			SocialHelper.Instance.Init(socialName, () => SocialHelper.Instance.Login(callback));
		}

		public void CallMobileAuth(Action<bool> callback)
		{
			// A fresh ProfileNetwork is made per call; its success event maps to callback(true)
			// and its error event to callback(false).
			ProfileNetwork network = new ProfileNetwork();
			network.OnSuccessSocialAuth += userData => callback.SafeInvoke(true);
			network.OnErrorSocialAuth += error => callback.SafeInvoke(false);
			network.SocialMobileAuth();
		}

		public void GetAppFriendsData()
		{
			SocialHelper.Instance.GetAppFriends();
		}

		#endregion

		#region Resources

		public int GetPriceWithDiscount(int price, int discount)
		{
			// price*(100-discount) is integer maths, then divided as float and rounded up. Price
			// 99 at discount 10 gives 8910/100 = 89.1, which becomes 90. Discount 0 keeps the
			// price; discount 100 gives 0.
			return Mathf.CeilToInt(price * (100 - discount) / 100f);
		}

		public void ApplyAwardPack(List<PackContent> awards, float multiplier)
		{
			// Builds copies, so the caller's awards list is left unchanged. Mathf.RoundToInt
			// rounds halves to even, so count 5 at 1.5 gives 8 and count 3 at 1.5 gives 4.
			List<PackContent> pack = new List<PackContent>(awards.Count);
			for (int i = 0; i < awards.Count; i++)
			{
				pack.Add(new PackContent
				{
					type = awards[i].type,
					typeResource = awards[i].typeResource,
					count = Mathf.RoundToInt(awards[i].count * multiplier),
					itemId = awards[i].itemId
				});
			}
			PaymentHelper.Instance.ApplyPack(pack);
		}

		#endregion

		#region UI

		public void ClearChildren(Transform parent, bool pooled = false)
		{
			// Walks backward so that removing a child never shifts the indexes still to visit.
			for (int i = parent.childCount - 1; i >= 0; i--)
			{
				GameObject child = parent.GetChild(i).gameObject;
				if (pooled)
				{
					// Pooled children are detached first, which removes them from parent's
					// childCount at once before ObjectPool.Destroy takes them.
					child.transform.SetParent(null);
					ObjectPool.Destroy(child);
				}
				else
				{
					// Object.Destroy is deferred to the end of the frame, so the child stays under
					// parent for the rest of this loop.
					Object.Destroy(child);
				}
			}
		}

		public void InitTTXList(List<TTxReplacer> ttxList, OneCustomResourceConfig resource)
		{
			// Fills slots in the dictionary's enumeration order, drops entries beyond
			// ttxList.Count and hides unused slots. With 3 TTX values and 5 slots, slots 0-2 are
			// shown and filled and slots 3-4 are hidden.
			int index = 0;
			foreach (KeyValuePair<DetailTTXType, float> ttx in resource.GetTTXList())
			{
				if (index >= ttxList.Count)
				{
					break;
				}
				ttxList[index].gameObject.SetActive(true);
				ttxList[index].FillData(resource, ttx.Key, ttx.Value);
				index++;
			}

			for (; index < ttxList.Count; index++)
			{
				ttxList[index].gameObject.SetActive(false);
			}
		}

		#endregion
	}
}
