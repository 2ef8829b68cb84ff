// Stand-in for the Unity engine (assets: ScriptableObject, art, TextAsset, Resources, AssetBundle), written for
// this project. Text assets are read from src/Assets/Resources; art comes as blank objects named as asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// This stub names each new instance after its type, whereas Unity leaves the name of a
		/// created ScriptableObject unset.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { var so = (ScriptableObject)PlayerLoop.Construct(type); so.name = type.Name; return so; }
	}

	public class TextAsset : Object
	{
		readonly byte[] content;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] content) { this.content = content; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(content).TrimStart('\uFEFF'); } }
	}

	// blank art has no pixels: a blank sprite has an empty rect
	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" }; }
	}

	// keeps the shader properties it is given; nothing renders them
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) : this(source.shader)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			foreach (var p in source.properties) properties[p.Key] = p.Value;
		}
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetInt(string name, int value) { properties[name] = value; }
	}
	public class AudioClip : Object { }
	public class Font : Object { }

	public sealed class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, whereas Unity returns null when no shader has that
		/// name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".json", ".csv", ".txt", ".bytes" };

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			var key = type.FullName + ":" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset != null) return asset;
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				var file = textExtensions.Select(e => Path.Combine(EngineHost.ResourcesRoot ?? "", path + e)).FirstOrDefault(File.Exists);
				if (file != null) asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				else if (type == typeof(TextAsset)) return null;
			}
			// Any asset that is not found as text comes back as a blank placeholder (a GameObject
			// when Object is asked for), cached under its type and path; Unity returns null for a
			// path with no asset.
			return loaded[key] = asset ?? Placeholder(type == typeof(Object) ? typeof(GameObject) : type, Path.GetFileName(path));
		}

		// a blank stand-in for art or a prefab: a GameObject asset (carrying the component asked for) or a plain object
		internal static Object Placeholder(Type type, string name)
		{
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return SerializedFields.Asset(type, name);
			PlayerLoop.CreatingAssets = true;
			try
			{
				var prefab = new GameObject(name);
				return type == typeof(GameObject) ? prefab : (Object)prefab.AddComponent(type);
			}
			finally { PlayerLoop.CreatingAssets = false; }
		}

		internal static Object Loaded(Type type, string path)
		{
			Object asset;
			return loaded.TryGetValue(type.FullName + ":" + path, out asset) ? asset : null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return PlayerLoop.LiveObjects(type, true).ToArray(); }
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var key in loaded.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToList()) loaded.Remove(key);
		}
		internal static void Reset() { loaded.Clear(); }
	}

	public sealed class AssetBundle : Object
	{
		readonly List<Object> assets = new List<Object>();
		public static AssetBundle LoadFromFile(string path) { return new AssetBundle { name = Path.GetFileName(path) }; }
		// a blank bundle holds whatever is asked of it
		public bool Contains(string name) { return true; }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type)
		{
			// a prefab the host laid out under that name (Resources.Load, then its components) is the bundle's asset
			var prefab = Resources.Loaded(type, Path.GetFileNameWithoutExtension(name));
			if (prefab != null) return prefab;
			var asset = Resources.Placeholder(type, Path.GetFileNameWithoutExtension(name));
			assets.Add(asset);
			return asset;
		}
		/// <summary>
		/// This stub always returns an empty array, whereas Unity returns every asset of that type
		/// in the bundle.
		/// </summary>
		public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var asset in assets) DestroyImmediate(asset);
			assets.Clear();
			DestroyImmediate(this);
		}
	}
}
