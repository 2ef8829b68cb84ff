// Stand-in for UnityEngine.EventSystems.EventSystem, written for this project. As in Unity, the enabled
// EventSystem is EventSystem.current and each frame it lets its input module process input. The scene is
// blank (no graphics to hit), so RaycastAll finds nothing and pointer presses only clear the selection.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> systems = new List<EventSystem>();

		public static EventSystem current
		{
			get
			{
				// an EventSystem destroyed without being disabled (a whole world torn down) no longer counts
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[systems.Count - 1] : null;
			}
		}

		public GameObject currentSelectedGameObject { get; private set; }

		internal void Select(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			// no raycaster sees anything in a blank scene
			raycastResults.Clear();
		}

		protected virtual void OnEnable()
		{
			systems.Remove(this);
			systems.Add(this);
		}

		protected virtual void OnDisable()
		{
			systems.Remove(this);
		}

		protected virtual void Update()
		{
			if (current != this)
			{
				return;
			}
			var module = GetComponent<BaseInputModule>();
			if (module != null && module.IsActive())
			{
				module.Process();
			}
		}
	}
}
