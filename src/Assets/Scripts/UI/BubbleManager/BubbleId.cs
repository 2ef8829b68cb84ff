namespace Assets.Scripts.UI.BubbleManager
{
	/// <summary>Kinds of world-space bubbles; BubbleStorage maps each to its prefab.</summary>
	public enum BubbleId
	{
		TempBubble,
		CraftBubble
	}
}
