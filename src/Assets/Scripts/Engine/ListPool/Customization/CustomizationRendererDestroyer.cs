using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.Customization
{
	/// <summary>Hides released customize window's element items, or destroys them when the pool is full.</summary>
	public class CustomizationRendererDestroyer : ItemDestroyer<CustomizationRenderer>
	{
	}
}
