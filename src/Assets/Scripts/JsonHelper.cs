/*
 * Loads and saves objects as JSON through LitJson. LoadJson can read from the persistent data
 * folder and falls back to a Resources asset. WriteJson pretty-prints into either the project
 * Resources folder or persistent data. Paths may be given with or without the .json extension,
 * because the private helpers normalize it.
 */
using System.IO;
using LitJson;
using UnityEngine;

namespace Assets.Scripts
{
	public static class JsonHelper
	{
		#region Fields

		private const string Extension = ".json";
		private const string ResourcesFolder = "Resources";

		#endregion

		#region Public

		public static T LoadJson<T>(string path, bool fromResources = true)
		{
			string json = null;

			if (!fromResources)
			{
				string devicePath = GetFilePath(Application.persistentDataPath, path);
				if (File.Exists(devicePath))
				{
					json = File.ReadAllText(devicePath);
				}
			}

			// Reached when loading from Resources or when the persistent file is absent; a missing
			// asset is logged and yields default(T).
			if (json == null)
			{
				TextAsset asset = Resources.Load<TextAsset>(GetResourcePath(path));
				if (asset == null)
				{
					Debug.LogErrorFormat("JsonHelper: no json file {0}", path);
					return default(T);
				}
				json = asset.text;
			}

			return JsonMapper.ToObject<T>(json);
		}

		public static void WriteJson(object data, string path, bool toResources = true)
		{
			string root = toResources ? GetProjectResourcesFolder() : Application.persistentDataPath;
			string filePath = GetFilePath(root, path);
			string folder = Path.GetDirectoryName(filePath);
			if (!string.IsNullOrEmpty(folder))
			{
				Directory.CreateDirectory(folder);
			}

			JsonWriter writer = new JsonWriter();
			writer.PrettyPrint = true;
			JsonMapper.ToJson(data, writer);
			File.WriteAllText(filePath, writer.ToString());
		}

		#endregion

		#region Private

		private static string GetProjectResourcesFolder()
		{
			// Resolves to a Resources folder beside StreamingAssets: the parent of
			// streamingAssetsPath joined with Resources, which is Assets/Resources in the editor.
			return Path.Combine(Path.GetDirectoryName(Application.streamingAssetsPath), ResourcesFolder);
		}

		private static string GetResourcePath(string path)
		{
			// Strips one trailing .json, so levels/a.json becomes levels/a, the form
			// Resources.Load expects.
			return path.EndsWith(Extension) ? path.Substring(0, path.Length - Extension.Length) : path;
		}

		private static string GetFilePath(string root, string path)
		{
			// Always ends in exactly one .json, so levels/a and levels/a.json both map to
			// root/levels/a.json.
			return Path.Combine(root, GetResourcePath(path) + Extension);
		}

		#endregion
	}
}
