using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.UI.Components
{
	/// <summary>
	/// A price or reward label (resource icon and count), filled once by Init.
	/// </summary>
	public class UIResource : ResourceDrawer
	{
		public void Init(UseResource resource)
		{
			Draw(resource);
		}

		public void Init(TypeResources type, int count)
		{
			Draw(type, count);
		}
	}
}
