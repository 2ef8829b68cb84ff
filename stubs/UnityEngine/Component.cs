// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour), written for this project: the component
// side of GameObject; coroutines are run by PlayerLoop.cs.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		/// <summary>
		/// A destroyed component keeps its gameObject here, so gameObject, transform and tag still
		/// answer after destruction; Unity throws MissingReferenceException for each of them.
		/// </summary>
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		internal override string GetName() { return gameObject != null ? gameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (gameObject != null) gameObject.name = value; else base.SetName(value); }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; PlayerLoop.Refresh(this); }
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		// lifecycle state kept by the player loop
		internal bool awoken, onEnableCalled, started;

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }
		#endregion
	}
}
