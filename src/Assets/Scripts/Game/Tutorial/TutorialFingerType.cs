namespace Assets.Scripts.Game.Tutorial
{
	/// <summary>
	/// Where the tutorial finger points (TutorialFingerController).
	/// </summary>
	public enum TutorialFingerType
	{
		NONE,
		HOLE_IDENTIFIER_MIDDLE,
		CUSTOM_ELEMENT,
		HEAD_AUTOPOS
	}
}
