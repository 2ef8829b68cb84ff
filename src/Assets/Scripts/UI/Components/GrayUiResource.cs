using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
	/// <summary>A price drawn twice, in the normal and in the grayed-out cost label; the owner shows one of the two.</summary>
	public class GrayUiResource : MonoBehaviour
	{
		[SerializeField]
		private ResourceDrawer normalDrawer;
		[SerializeField]
		private ResourceDrawer grayDrawer;

		public void Draw(UseResource resource)
		{
			normalDrawer.Draw(resource);
			grayDrawer.Draw(resource);
		}
	}
}
