/*
 * Enum naming two bubble kinds, TempBubble and CraftBubble.
 */
namespace Assets.Scripts.UI.BubbleManager
{
	public enum BubbleId
	{
		TempBubble,
		CraftBubble
	}
}
