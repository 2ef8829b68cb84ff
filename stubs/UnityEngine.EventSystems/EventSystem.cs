// Stand-in for UnityEngine.EventSystems.EventSystem, written for this project. As in Unity, the enabled
// EventSystem is EventSystem.current and each frame it lets its input module process input. The scene is
// blank (no graphics to hit), so RaycastAll finds only the UI object that the host or a test presses (Select),
// under its finger.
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

		private GameObject pressed;

		public GameObject currentSelectedGameObject { get; internal set; }

		// a finger on a UI object where it stands: the input module selects the object as the finger comes down
		// and clicks it as the finger lifts
		internal void Select(GameObject selected)
		{
			pressed = selected;
			Input.Press(selected.transform.position);
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			// no raycaster sees anything in a blank scene but the pressed object under its finger
			raycastResults.Clear();
			if (pressed != null && Input.touchCount > 0 && Input.GetTouch(0).position == eventData.position)
			{
				raycastResults.Add(new RaycastResult { gameObject = pressed });
			}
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
