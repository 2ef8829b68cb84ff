/*
 * Binds the generic ItemDestroyer to TierProgress and adds no behavior.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.DetailCraftWindowPull
{
	public class DetailCraftDestroyer : ItemDestroyer<TierProgress>
	{
	}
}
