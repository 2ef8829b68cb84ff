// Stand-in for the Unity engine (UnityEngine.GameObject), written for this project: components, activation,
// tags and the scene an object lives in; lifecycle messages go through PlayerLoop.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal SceneData ownScene;   // for roots; children live in their root's scene
		internal bool isAsset;         // a prefab or other loaded asset: outside every scene, never awoken
		bool active = true;
		string objectTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = PlayerLoop.CreatingAssets;
			// Every object gets a RectTransform here, whereas Unity gives a new GameObject a plain
			// Transform unless a RectTransform is among its component types.
			transform = new RectTransform();
			transform.gameObject = this;
			this.components.Add(transform);
			PlayerLoop.Register(this);
			foreach (var type in components) AddComponent(type);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here and null becomes Untagged, whereas Unity throws
		/// when a tag is not defined in the project.
		/// </summary>
		public string tag { get { return objectTag; } set { objectTag = value ?? "Untagged"; } }
		public bool CompareTag(string value) { return objectTag == value; }
		public Scene scene { get { var root = transform.root.gameObject; return new Scene(root.ownScene); } }

		#region Activation
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !isAsset && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			PlayerLoop.RefreshHierarchy(this);
		}
		#endregion

		#region Components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return PlayerLoop.AddComponent(this, componentType); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != null); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && c != null).ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy && !isAsset) continue;
				var found = t.gameObject.GetComponent(typeof(T));
				if (found != null) return (T)(object)found;
			}
			return default(T);
		}

		// this object and its children, depth first; inactive ones only when asked (as Unity does)
		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !isAsset) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
		}
		#endregion

		#region Find
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				return PlayerLoop.LiveGameObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy)
					.Select(g => g.transform.Find(parts[1])).FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
			}
			return PlayerLoop.LiveGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return PlayerLoop.LiveGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
		#endregion
	}
}
