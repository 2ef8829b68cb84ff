namespace Assets.Scripts.Game.Tutorial
{
	/// <summary>
	/// Where the tutorial head stands on the screen; NONE hides every head.
	/// </summary>
	public enum HeadPosition
	{
		NONE,
		TOP,
		MIDDLE,
		BOTTOM
	}
}
