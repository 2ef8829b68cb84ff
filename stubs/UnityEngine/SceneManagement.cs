// Stand-in for the Unity engine (UnityEngine.SceneManagement), written for this project. A scene is whatever
// the builder that the host registered under its name creates; loads complete at the end of a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	internal sealed class SceneData
	{
		public readonly string name;
		public bool loaded = true;
		public SceneData(string name) { this.name = name; }
	}

	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }
		internal SceneData Data { get { return data; } }
		public string name { get { return data != null ? data.name : null; } }
		public bool isLoaded { get { return data != null && data.loaded; } }
		public bool IsValid() { return data != null; }
		public GameObject[] GetRootGameObjects()
		{
			var self = data;
			return PlayerLoop.LiveGameObjects().Where(g => g.transform.parent == null && g.ownScene == self).ToArray();
		}
		public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
		public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
		public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
		public override int GetHashCode() { return data != null ? data.GetHashCode() : 0; }
	}

	public static class SceneManager
	{
		sealed class PendingLoad
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation operation;
		}

		static readonly List<SceneData> loaded = new List<SceneData>();
		static readonly List<PendingLoad> pending = new List<PendingLoad>();
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static SceneData active, building, dontDestroyOnLoad;

		internal static bool IsBuilding { get { return building != null; } }
		internal static SceneData DontDestroyOnLoadScene { get { return dontDestroyOnLoad ?? (dontDestroyOnLoad = new SceneData("DontDestroyOnLoad")); } }
		// new objects go to the scene being built, else the active one (an untitled scene if none is loaded yet)
		internal static SceneData SceneForNewObjects
		{
			get
			{
				if (building != null) return building;
				if (active == null) loaded.Add(active = new SceneData("Untitled"));
				return active;
			}
		}

		#region Loading
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }
		/// <summary>
		/// An unknown scene name still gets an operation here, and it completes after the error is
		/// logged, whereas Unity's LoadSceneAsync returns null for a scene not in the build
		/// settings.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var operation = new AsyncOperation();
			pending.Add(new PendingLoad { name = sceneName, mode = mode, operation = operation });
			return operation;
		}

		// at the end of a frame, loads run in the order asked; one held back (allowSceneActivation false) holds the rest
		internal static void CompletePendingLoads()
		{
			while (pending.Count > 0)
			{
				var next = pending[0];
				if (!next.operation.allowSceneActivation) { next.operation.progress = 0.9f; return; }
				pending.RemoveAt(0);
				Load(next.name, next.mode);
				next.operation.Complete();
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			Action build;
			if (!builders.TryGetValue(sceneName, out build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			if (mode == LoadSceneMode.Single) foreach (var old in loaded.ToList()) Unload(old);
			var scene = new SceneData(sceneName);
			loaded.Add(scene);
			if (mode == LoadSceneMode.Single || active == null) active = scene;
			PlayerLoop.Deferred(() =>
			{
				building = scene;
				try { build(); }
				finally { building = null; }
			});
		}

		static void Unload(SceneData scene)
		{
			foreach (var root in new Scene(scene).GetRootGameObjects()) PlayerLoop.DestroyNow(root);
			scene.loaded = false;
			loaded.Remove(scene);
			if (active == scene) active = loaded.FirstOrDefault();
		}

		/// <summary>
		/// This unloads even the last loaded scene, whereas Unity refuses that case and returns
		/// false.
		/// </summary>
		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(Scene scene)
		{
			if (!loaded.Contains(scene.Data)) return false;
			Unload(scene.Data);
			return true;
		}
		#endregion

		#region Scenes
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			active = scene.Data;
			return true;
		}
		public static Scene GetSceneByName(string name) { return new Scene(loaded.LastOrDefault(s => s.name == name)); }
		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			if (go == null || !scene.isLoaded || go.transform.parent != null) throw new ArgumentException("MoveGameObjectToScene needs a root object and a loaded scene");
			go.ownScene = scene.Data;
		}
		#endregion

		internal static void Reset()
		{
			loaded.Clear(); pending.Clear(); builders.Clear();
			active = building = dontDestroyOnLoad = null;
		}
	}
}
