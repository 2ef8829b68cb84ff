/*
 * Downloads images by URL once and keeps them as sprites for GetPicture. The lazily created
 * singleton lives on its own GameObject kept across scene loads, so its coroutines survive scene
 * changes. Requests for a URL that is already downloading are merged into one delegate, and all of
 * them get the same status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.ImageLoader
{
	public class ImageLoader : MonoBehaviour
	{
		#region Fields

		private static ImageLoader instance;

		private readonly Dictionary<string, Sprite> pictures = new Dictionary<string, Sprite>();
		private readonly Dictionary<string, Action<ImageStatus>> listeners = new Dictionary<string, Action<ImageStatus>>();

		#endregion

		public static ImageLoader Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("ImageLoader");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<ImageLoader>();
				}
				return instance;
			}
		}

		public void LoadPicture(string url, Action<ImageStatus> onLoad)
		{
			if (pictures.ContainsKey(url))
			{
				onLoad.SafeInvoke(ImageStatus.Loaded);
				return;
			}

			// Relative or malformed URLs fail at once without a download.
			if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
			{
				onLoad.SafeInvoke(ImageStatus.Error);
				return;
			}

			if (listeners.ContainsKey(url))
			{
				// Later callers are chained onto the pending delegate instead of starting a second
				// download.
				listeners[url] += onLoad;
				return;
			}

			listeners[url] = onLoad;
			StartCoroutine(Load(url));
		}

		public Sprite GetPicture(string url)
		{
			Sprite sprite;
			return pictures.TryGetValue(url, out sprite) ? sprite : null;
		}

		private IEnumerator Load(string url)
		{
			var www = new WWW(url);
			yield return www;

			var status = ImageStatus.Error;
			// Failures are not cached, so a later LoadPicture for the same URL downloads again.
			if (string.IsNullOrEmpty(www.error) && www.texture != null)
			{
				var texture = www.texture;
				// The sprite covers the whole texture with a centred pivot.
				pictures[url] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				status = ImageStatus.Loaded;
			}
			else
			{
				Debug.LogErrorFormat("Cannot load picture {0}: {1}", url, www.error);
			}
			www.Dispose();

			var onLoad = listeners[url];
			// The listener entry is removed before the call, so a callback that loads the same URL
			// again hits the cache or starts a fresh download.
			listeners.Remove(url);
			onLoad.SafeInvoke(status);
		}
	}
}
