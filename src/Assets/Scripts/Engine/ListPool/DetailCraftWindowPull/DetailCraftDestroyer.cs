using Assets.Scripts.UI.Components;

namespace Assets.Scripts.Engine.ListPool.DetailCraftWindowPull
{
	/// <summary>Hides released detail craft window's progress items, or destroys them when the pool is full.</summary>
	public class DetailCraftDestroyer : ItemDestroyer<TierProgress>
	{
	}
}
