
/*
 * Downloads a configured set of asset bundles into a folder named for the app version under
 * persistent data, and resolves each bundle's path to that copy or to streaming assets.
 * InitManifest creates the current version folder and deletes every other folder beside it, and
 * GetDownloadedPath calls it when the folder is not set yet. LoadAllAssets starts one coroutine
 * that fetches only the bundles not yet on disk, tries each up to a configured number of times,
 * writes it and reports progress. It raises the error event and stops at the first bundle that
 * fails every attempt.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Engine.AssetBundleManager
{
	public class AssetBundleController : MonoBehaviour
	{
		#region Fields

		private const string BUNDLES_FOLDER = "AssetBundles";

		[SerializeField] private List<string> bundleNames = new List<string>();

		private string versionFolder;
		private bool isLoading;

		public event System.Action OnComplete;
		public event System.Action<float> OnProgress;
		public event System.Action OnErrorLoading;

		#endregion

		#region Public

		public void InitManifest()
		{
			string root = Path.Combine(Application.persistentDataPath, BUNDLES_FOLDER);
			versionFolder = Path.Combine(root, Application.version);
			Directory.CreateDirectory(versionFolder);

			// Every other folder under the root is deleted with its contents, so bundles saved for
			// earlier app versions are removed.
			foreach (string folder in Directory.GetDirectories(root))
			{
				if (Path.GetFileName(folder) != Application.version)
				{
					Directory.Delete(folder, true);
				}
			}
		}

		public bool IsHaveCurrentVersionAssets()
		{
			// When bundles are disabled in settings, the assets count as present and no file check
			// runs.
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

		public void LoadAllAssets()
		{
			// Keeps a second call from starting another coroutine while one is still downloading.
			if (isLoading)
			{
				return;
			}
			StartCoroutine(LoadAll());
		}

		public string GetBundlePath(string bundleName)
		{
			string downloaded = GetDownloadedPath(bundleName);
			// A downloaded copy takes precedence; otherwise the path points into streaming assets.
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
			// Trailing slashes on the base are trimmed, so the URL always has the form
			// base/<version>/<bundle>.
			return Settings.baseBundleUrl.TrimEnd('/') + "/" + Application.version + "/" + bundleName;
		}

		private IEnumerator LoadAll()
		{
			isLoading = true;
			// The missing list is fixed before downloading, so progress is measured only over
			// these bundles.
			List<string> missing = bundleNames.FindAll(bundle => !File.Exists(GetDownloadedPath(bundle)));

			for (int i = 0; i < missing.Count; i++)
			{
				byte[] bytes = null;
				string error = null;
				// A configured count of zero or less still allows one attempt.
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
				// With two missing bundles, progress reports 0.5 and then 1, and the final report
				// after the loop sends 1 again.
				OnProgress.SafeInvoke((i + 1) / (float)missing.Count);
			}

			isLoading = false;
			OnProgress.SafeInvoke(1f);
			OnComplete.SafeInvoke();
		}

		#endregion
	}
}
