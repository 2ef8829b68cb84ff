// Stand-in for UnityEngine.EventSystems' input modules (BaseInputModule, StandaloneInputModule), written for
// this project. The EventSystem on the same object calls Process() each frame; the standalone module reads
// the touch, or else the mouse, raycasts at it and selects what was hit, and clicks what a lifted finger is on,
// as Unity does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class BaseInputModule : UIBehaviour
	{
		public abstract void Process();
	}

	public class StandaloneInputModule : BaseInputModule
	{
		private readonly List<RaycastResult> raycastResults = new List<RaycastResult>();

		public override void Process()
		{
			EventSystem eventSystem = GetComponent<EventSystem>();
			bool touched = Input.touchCount > 0;
			if (eventSystem == null || !touched && !Input.GetMouseButtonDown(0))
			{
				return;
			}
			var eventData = new PointerEventData(eventSystem);
			eventData.position = touched ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
			eventSystem.RaycastAll(eventData, raycastResults);
			var hit = raycastResults.Count > 0 ? raycastResults[0].gameObject : null;
			if (!touched || Input.GetTouch(0).phase == TouchPhase.Began)
			{
				eventSystem.currentSelectedGameObject = hit;
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Ended && hit != null)
			{
				foreach (var handler in hit.GetComponents<IPointerClickHandler>())
				{
					handler.OnPointerClick(eventData);
				}
			}
		}
	}
}
