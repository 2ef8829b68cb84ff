namespace Assets.Scripts.UI.Components
{
	/// <summary>
	/// Where a requirement balloon opens relative to its target.
	/// </summary>
	public enum BallonDirection
	{
		Middle,
		Right
	}
}
