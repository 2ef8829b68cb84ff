
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Engine.AssetBundleManager
{
	/// <summary>
	/// Downloads the game's asset bundles of the current app version from GeneralSettings.baseBundleUrl into the
	/// device's storage (when GeneralSettings.useAssetBudles; else the bundles ship in StreamingAssets), and tells
	/// where a bundle is read from: the downloaded copy, else the one shipped in StreamingAssets.
	/// </summary>
	public class AssetBundleController : MonoBehaviour
	{
		#region Fields

		private const string BUNDLES_FOLDER = "AssetBundles";

		/// <summary>The bundles that make the full game (the build's bundle manifest).</summary>
		[SerializeField] private List<string> bundleNames = new List<string>();

		private string versionFolder;
		private bool isLoading;

		public event System.Action OnComplete;
		public event System.Action<float> OnProgress;
		public event System.Action OnErrorLoading;

		#endregion

		#region Public

		/// <summary>Prepares the folder of the current version's bundles and drops those of older versions.</summary>
		public void InitManifest()
		{
			string root = Path.Combine(Application.persistentDataPath, BUNDLES_FOLDER);
			versionFolder = Path.Combine(root, Application.version);
			Directory.CreateDirectory(versionFolder);

			foreach (string folder in Directory.GetDirectories(root))
			{
				if (Path.GetFileName(folder) != Application.version)
				{
					Directory.Delete(folder, true);
				}
			}
		}

		/// <summary>True when every bundle of the current version is on the device (always, when bundles ship with the app).</summary>
		public bool IsHaveCurrentVersionAssets()
		{
			if (!Settings.useAssetBudles)
			{
				return true;
			}
			for (int i = 0; i < bundleNames.Count; i++)
			{
				if (!File.Exists(GetDownloadedPath(bundleNames[i])))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Downloads the missing bundles: OnProgress (0..1) after each, then OnComplete, or OnErrorLoading.</summary>
		public void LoadAllAssets()
		{
			if (isLoading)
			{
				return;
			}
			StartCoroutine(LoadAll());
		}

		/// <summary>Where the bundle is read from: the downloaded copy if any, else StreamingAssets.</summary>
		public string GetBundlePath(string bundleName)
		{
			string downloaded = GetDownloadedPath(bundleName);
			return File.Exists(downloaded) ? downloaded : Path.Combine(Application.streamingAssetsPath, bundleName);
		}

		#endregion

		#region Private

		private string GetDownloadedPath(string bundleName)
		{
			if (versionFolder == null)
			{
				InitManifest();
			}
			return Path.Combine(versionFolder, bundleName);
		}

		private static GeneralSettings Settings
		{
			get { return GameController.ConfigManager.GeneralSettings; }
		}

		private string GetBundleUrl(string bundleName)
		{
			return Settings.baseBundleUrl.TrimEnd('/') + "/" + Application.version + "/" + bundleName;
		}

		private IEnumerator LoadAll()
		{
			isLoading = true;
			List<string> missing = bundleNames.FindAll(bundle => !File.Exists(GetDownloadedPath(bundle)));

			for (int i = 0; i < missing.Count; i++)
			{
				byte[] bytes = null;
				string error = null;
				int attempts = Mathf.Max(1, Settings.countAttemptAssetReload);

				for (int attempt = 0; attempt < attempts && bytes == null; attempt++)
				{
					WWW www = new WWW(GetBundleUrl(missing[i]));
					yield return www;

					if (string.IsNullOrEmpty(www.error))
					{
						bytes = www.bytes;
					}
					else
					{
						error = www.error;
					}
					www.Dispose();
				}

				if (bytes == null)
				{
					Debug.LogErrorFormat("AssetBundleController: {0} not loaded: {1}", missing[i], error);
					isLoading = false;
					OnErrorLoading.SafeInvoke();
					yield break;
				}

				File.WriteAllBytes(GetDownloadedPath(missing[i]), bytes);
				OnProgress.SafeInvoke((i + 1) / (float)missing.Count);
			}

			isLoading = false;
			OnProgress.SafeInvoke(1f);
			OnComplete.SafeInvoke();
		}

		#endregion
	}
}
