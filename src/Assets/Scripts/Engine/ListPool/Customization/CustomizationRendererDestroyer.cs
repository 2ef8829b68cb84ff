/*
 * Binds the generic ItemDestroyer to CustomizationRenderer and adds no behavior.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.Customization
{
	public class CustomizationRendererDestroyer : ItemDestroyer<CustomizationRenderer>
	{
	}
}
