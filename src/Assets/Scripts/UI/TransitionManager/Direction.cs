namespace Assets.Scripts.UI.TransitionManager
{
	/// <summary>
	/// The side of the screen a window transition comes from or goes to.
	/// </summary>
	public enum Direction
	{
		Center,
		Left,
		Right,
		Top,
		Bottom
	}
}
