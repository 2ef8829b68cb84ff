/*
 * One entry of a pack: its kind, the resource used by NewResource entries, an amount, and the item
 * id used by Car entries.
 */
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.IAP
{
	public class PackContent
	{
		public IAPType type;
		public TypeResources typeResource;
		public int count;
		public int itemId;
	}
}
