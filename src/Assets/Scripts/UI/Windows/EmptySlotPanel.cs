using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
	/// <summary>Marks the "empty slot" plate of the unit store grid, so that UnitStoreWindow can find and remove it.</summary>
	public class EmptySlotPanel : MonoBehaviour
	{
	}
}
