// Stand-in for UnityEngine.EventSystems' input modules (BaseInputModule, StandaloneInputModule), written for
// this project. The EventSystem on the same object calls Process() each frame; the standalone module reads
// the mouse, raycasts at it (nothing is hit in the blank scene) and selects what was hit, as Unity does.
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
			if (eventSystem == null || !Input.GetMouseButtonDown(0))
			{
				return;
			}
			var eventData = new PointerEventData(eventSystem);
			eventData.position = Input.mousePosition;
			eventSystem.RaycastAll(eventData, raycastResults);
			eventSystem.Select(raycastResults.Count > 0 ? raycastResults[0].gameObject : null);
		}
	}
}
