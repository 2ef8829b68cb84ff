namespace Assets.Scripts.UI.TransitionManager
{
	/// <summary>
	/// The animation TransitionManager plays when a window opens or hides.
	/// </summary>
	public enum TypeTransition
	{
		None,
		Fade,
		Move,
		Scale,
		MoveToPoint,
		Block
	}
}
