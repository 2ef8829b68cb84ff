// Stand-in for UnityEngine.EventSystems.UIBehaviour, written for this project: the MonoBehaviour that every
// UI component (Graphic, Selectable, layout components, EventSystem...) derives from, as in Unity.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Unity's UIBehaviour also declares protected virtual lifecycle methods (OnEnable,
	/// OnRectTransformDimensionsChange...). This stub declares none of them.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
