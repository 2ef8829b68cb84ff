/*
 * Loads Unity AssetBundles from files by name and serves assets out of them. Loaded bundles are
 * cached in loadedBundles. LoadBundle calls for a bundle already pending share one coroutine
 * through the callback list in loadingBundles, and every queued callback gets the same result.
 * Asset lookups need the bundle to be loaded first, by LoadBundle or LoadBundleSync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Engine.ResourceManager
{
	public class ResourceManager : MonoBehaviour
	{
		#region Fields

		private readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();
		/// <summary>
		/// A key exists only while a load coroutine for that bundle is pending; its list holds
		/// every callback waiting on it.
		/// </summary>
		private readonly Dictionary<string, List<Action<bool, string>>> loadingBundles = new Dictionary<string, List<Action<bool, string>>>();

		#endregion

		#region Public

		/// <summary>
		/// Forgets both caches without unloading any bundle or stopping running load coroutines.
		/// </summary>
		public void Init()
		{
			loadedBundles.Clear();
			loadingBundles.Clear();
		}

		public bool IsLoadedBundle(string bundleName)
		{
			return loadedBundles.ContainsKey(bundleName);
		}

		public AssetBundle GetBundle(string bundleName)
		{
			AssetBundle bundle;
			loadedBundles.TryGetValue(bundleName, out bundle);
			return bundle;
		}

		public void LoadBundle(string bundleName, Action<bool, string> onComplete)
		{
			if (IsLoadedBundle(bundleName))
			{
				onComplete.SafeInvoke(true, bundleName);
				return;
			}

			List<Action<bool, string>> waiting;
			if (loadingBundles.TryGetValue(bundleName, out waiting))
			{
				waiting.Add(onComplete);
				return;
			}

			// The first caller creates the waiting list before the coroutine starts, so later
			// callers queue onto it instead of starting a second load.
			loadingBundles.Add(bundleName, new List<Action<bool, string>> { onComplete });
			StartCoroutine(LoadBundleAsync(bundleName));
		}

		public void LoadBundleSync(string bundleName, Action<bool, string> onComplete)
		{
			// Loads on the calling frame, and the callback runs before this method returns; the
			// result is false when the file can't be opened.
			bool result = IsLoadedBundle(bundleName) || LoadFromFile(bundleName);
			onComplete.SafeInvoke(result, bundleName);
		}

		public T GetSyncResources<T>(string bundleName, string assetName) where T : UnityEngine.Object
		{
			AssetBundle bundle = GetBundle(bundleName);
			if (bundle == null)
			{
				Debug.LogErrorFormat("ResourceManager: bundle {0} is not loaded (asset {1})", bundleName, assetName);
				return null;
			}
			return bundle.LoadAsset<T>(assetName);
		}

		public void GetAsyncResource<T>(string bundleName, string assetName, Action<T> onComplete) where T : UnityEngine.Object
		{
			// Waits one frame and then does the synchronous lookup, so the bundle must be loaded
			// by then or onComplete receives null.
			StartCoroutine(LoadAssetAsync(bundleName, assetName, onComplete));
		}

		public void UnloadBundle(string bundleName)
		{
			AssetBundle bundle;
			if (loadedBundles.TryGetValue(bundleName, out bundle) && bundle != null)
			{
				// Unload(false) frees the bundle but keeps the assets already taken from it. The
				// key is removed even if no bundle was stored.
				bundle.Unload(false);
			}
			loadedBundles.Remove(bundleName);
		}

		public void UnloadAllBundles()
		{
			// Coroutines are stopped first, so the callbacks of pending LoadBundle calls are
			// dropped without being called.
			StopAllCoroutines();
			foreach (AssetBundle bundle in loadedBundles.Values)
			{
				if (bundle != null)
				{
					bundle.Unload(false);
				}
			}
			loadedBundles.Clear();
			loadingBundles.Clear();
		}

		#endregion

		#region Private

		private bool LoadFromFile(string bundleName)
		{
			// AssetBundle.LoadFromFile reads synchronously. The path comes from the
			// AssetBundleController, and only a non-null bundle is cached.
			AssetBundle bundle = AssetBundle.LoadFromFile(GameController.AssetBundleController.GetBundlePath(bundleName));
			if (bundle == null)
			{
				Debug.LogErrorFormat("ResourceManager: bundle {0} not found", bundleName);
				return false;
			}
			loadedBundles[bundleName] = bundle;
			return true;
		}

		private IEnumerator LoadBundleAsync(string bundleName)
		{
			// The one-frame yield lets LoadBundle return before loading, so every caller that asks
			// within that frame shares this single load.
			yield return null;

			// Re-checked because LoadBundleSync may have loaded the bundle during the wait.
			bool result = IsLoadedBundle(bundleName) || LoadFromFile(bundleName);

			List<Action<bool, string>> waiting;
			if (loadingBundles.TryGetValue(bundleName, out waiting))
			{
				// The entry is removed before the callbacks run. A callback that asks for the same
				// bundle again therefore takes the loaded path or starts a new load, and never
				// appends to the list being iterated.
				loadingBundles.Remove(bundleName);
				for (int i = 0; i < waiting.Count; i++)
				{
					waiting[i].SafeInvoke(result, bundleName);
				}
			}
		}

		private IEnumerator LoadAssetAsync<T>(string bundleName, string assetName, Action<T> onComplete) where T : UnityEngine.Object
		{
			yield return null;
			onComplete.SafeInvoke(GetSyncResources<T>(bundleName, assetName));
		}

		#endregion
	}
}
