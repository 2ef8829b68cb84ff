/*
 * Pool of CustomizationRenderer items; the creator, destroyer and instance limit all go to the
 * base ListPool.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.Customization
{
	public class CustomizationRendererPool : ListPool<CustomizationRenderer>
	{
		public CustomizationRendererPool(ICreation<CustomizationRenderer> creator, IDestoy<CustomizationRenderer> destroyer, int maxInstances)
			: base(creator, destroyer, maxInstances)
		{
		}
	}
}
