namespace Assets.Scripts.UI.BubbleManager
{
	/// <summary>Base of the data a bubble is shown with (CraftBubbleData, CarCraftBubbleData).</summary>
	public abstract class BubbleData
	{
	}
}
