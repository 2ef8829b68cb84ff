// Stand-in for the Unity engine, written for this project: what Unity's serialization does for a scene.
// FillBlanks gives a new component's empty serialized fields the blank objects a scene with blank art would hold;
// Instantiate copies an object hierarchy and its serialized fields, references inside it pointing to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Gives a new component blank serialized values and copies object hierarchies for Instantiate.
	/// FillBlanks fills empty fields through Blank and FillData. Instantiate first maps each
	/// original object to its copy in CopyObjects. CopyFields and CopyValue then copy field values,
	/// pointing any reference found in that map to its copy.
	/// </summary>
	internal static class SerializedFields
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static bool filling;

		// fields of the component's own classes (not the engine's bookkeeping), most derived first
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared)) yield return f;
		}

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		#region Blanks
		// art: the scene's or prefab's blank objects too; a component the game adds at run time gets none, as in Unity
		internal static void FillBlanks(Component component, bool art = true)
		{
			if (filling) return;   // the blanks' own fields stay empty: one level deep
			filling = true;
			try
			{
				foreach (var f in Fields(component.GetType()).Where(IsSerialized))
					if (!f.FieldType.IsValueType && f.GetValue(component) == null && (art || !typeof(Object).IsAssignableFrom(f.FieldType)))
						f.SetValue(component, Blank(f.FieldType, f.Name, component.gameObject));
			}
			finally { filling = false; }
		}

		static object Blank(Type type, string name, GameObject owner)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (IsList(type)) return Activator.CreateInstance(type);
			if (IsSerializableClass(type)) return FillData(Activator.CreateInstance(type, true), 0);
			// Unity leaves an unassigned GameObject, component or asset field null, but this stub
			// fills it: a child object named after the field, that child with the component added,
			// or a new blank asset.
			if (type == typeof(GameObject)) return Child(owner, name);
			if (typeof(Component).IsAssignableFrom(type)) return type.IsAbstract ? null : Child(owner, name).AddComponent(type);
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) return Asset(type, name);
			return null;
		}

		// a serializable class's own empty strings, lists, arrays and nested classes, as Unity deserializes them
		static object FillData(object data, int depth)
		{
			if (depth > 8) return data;
			for (var t = data.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared).Where(IsSerialized))
				{
					var type = f.FieldType;
					if (type.IsValueType || f.GetValue(data) != null) continue;
					if (type == typeof(string)) f.SetValue(data, "");
					else if (type.IsArray) f.SetValue(data, Array.CreateInstance(type.GetElementType(), 0));
					else if (IsList(type)) f.SetValue(data, Activator.CreateInstance(type));
					else if (IsSerializableClass(type) && type != data.GetType()) f.SetValue(data, FillData(Activator.CreateInstance(type, true), depth + 1));
				}
			return data;
		}

		static GameObject Child(GameObject owner, string name)
		{
			var before = PlayerLoop.CreatingAssets;
			PlayerLoop.CreatingAssets = owner.isAsset;
			try
			{
				var child = new GameObject(name);
				child.transform.SetParent(owner.transform, false);
				return child;
			}
			finally { PlayerLoop.CreatingAssets = before; }
		}

		// a blank art asset (Sprite, Material, AudioClip...) carrying the name it was asked by
		internal static Object Asset(Type type, string name)
		{
			var asset = (Object)PlayerLoop.Construct(type);
			asset.name = name;
			return asset;
		}
		#endregion

		#region Instantiate
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> pose)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.CloneAsset();
			var map = new Dictionary<Object, Object>();
			GameObject copy = null;
			PlayerLoop.Deferred(() =>
			{
				copy = CopyObjects(source, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				copy.name = source.name + "(Clone)";
				if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
				if (pose != null) { copy.transform.position = pose.Item1; copy.transform.rotation = pose.Item2; }
			});
			return map[original];
		}

		static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
		{
			var before = PlayerLoop.CreatingAssets;
			PlayerLoop.CreatingAssets = false;
			var copy = new GameObject(source.name);
			PlayerLoop.CreatingAssets = before;
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (var c in source.components.Where(c => !(c is Transform)))
				map[c] = PlayerLoop.NewComponent(copy, c.GetType());
			PlayerLoop.RefreshHierarchy(copy);   // deferred: Awake comes once the whole copy is wired
			foreach (Transform child in source.transform)
				CopyObjects(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			var rect = source as RectTransform;
			if (rect != null)
			{
				var to = (RectTransform)copy;
				to.localPosition = rect.localPosition; to.localRotation = rect.localRotation; to.localScale = rect.localScale;
				to.anchorMin = rect.anchorMin; to.anchorMax = rect.anchorMax; to.pivot = rect.pivot; to.sizeDelta = rect.sizeDelta;
				return;
			}
			var behaviour = source as Behaviour;
			if (behaviour != null) ((Behaviour)copy).enabled = behaviour.enabled;
			// the engine's own components keep all their state; the game's keep what Unity serializes
			bool engineType = source.GetType().Assembly == typeof(Object).Assembly;
			foreach (var f in Fields(source.GetType()))
				if (engineType || IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(source), map, 0));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			var obj = value as Object;
			if (obj != null) { Object mapped; return map.TryGetValue(obj, out mapped) ? mapped : obj; }
			var type = value.GetType();
			if (depth > 8) return value;
			if (type.IsArray)
			{
				var array = (Array)value;
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (IsList(type))
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			// Unlike Unity, a value of a class Unity does not serialize is shared by reference
			// with the original here, where Unity leaves the copy's field as the copy's own
			// constructor set it. Fields of a nested serializable class are all copied below,
			// including private ones without SerializeField, which Unity would not copy.
			if (!IsSerializableClass(type)) return value;
			var clone = memberwiseClone.Invoke(value, null);
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared)) f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
			return clone;
		}
		#endregion
	}
}
