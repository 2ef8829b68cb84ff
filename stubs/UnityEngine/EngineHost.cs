// Stand-in for the Unity engine, written for this project: what the host (and the tests) use to play Unity's
// part — register the scenes' builders, run frames, send focus and quit, and start over.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		// where PlayerPrefs and the game's files go (Application.persistentDataPath)
		public static string PersistentDataPath { get; set; } = Path.GetFullPath("save");
		// the folder Resources.Load reads: the nearest src/Assets/Resources above the working or program folder
		public static string ResourcesRoot { get; set; } = FindResourcesRoot();

		// gives a nested object's empty serialized fields their blanks too, as a prefab placed in the scene is wired
		public static void FillBlanks(Component component) { SerializedFields.FillBlanks(component); }

		// raised by Reset: plug-in stand-ins forget what the old process's game subscribed, as a new process would
		internal static event Action Resetting;

		public static void RegisterScene(string name, Action build) { SceneManager.builders[name] = build; }
		public static void Step(float deltaTime) { PlayerLoop.Step(deltaTime); }
		public static void Focus(bool hasFocus) { PlayerLoop.Broadcast("OnApplicationFocus", hasFocus); }
		public static void Quit()
		{
			PlayerLoop.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// destroys every object and forgets scenes, builders, time, loaded assets, unsaved prefs, touches and the quality level
		public static void Reset()
		{
			if (Resetting != null) Resetting();
			PlayerLoop.Reset();
			SceneManager.Reset();
			Resources.Reset();
			Time.Reset();
			PlayerPrefs.Forget();
			RenderTexture.active = null;
			Input.Reset();
			QualitySettings.Reset();
		}

		static string FindResourcesRoot()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					var candidate = Path.Combine(dir.FullName, "src", "Assets", "Resources");
					if (Directory.Exists(candidate)) return candidate;
				}
			return null;
		}
	}
}
