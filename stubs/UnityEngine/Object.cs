// Stand-in for the Unity engine (UnityEngine.Object), written for this project: identity, destroyed-equals-null,
// Destroy, Instantiate and the Find helpers of the real engine, over the player loop in PlayerLoop.cs.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value ?? ""; }

		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && destroyed; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		#region Destroy
		public static void Destroy(Object obj, float t = 0f) { if (obj != null) PlayerLoop.ScheduleDestroy(obj, t); }
		/// <summary>
		/// allowDestroyingAssets is ignored, whereas Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (obj != null) PlayerLoop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { PlayerLoop.DontDestroyOnLoad(target); }
		#endregion

		#region Instantiate
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static Object Instantiate(Object original) { return SerializedFields.Instantiate(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return SerializedFields.Instantiate(original, parent, worldPositionStays, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return SerializedFields.Instantiate(original, null, true, Tuple.Create(position, rotation)); }
		internal Object CloneAsset() { var copy = (Object)MemberwiseClone(); copy.id = ++lastId; copy.destroyed = false; copy.name = name + "(Clone)"; return copy; }
		#endregion

		#region Find
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type) { return PlayerLoop.LiveObjects(type, false).ToArray(); }
		#endregion
	}
}
