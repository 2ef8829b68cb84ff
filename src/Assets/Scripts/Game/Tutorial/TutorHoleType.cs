namespace Assets.Scripts.Game.Tutorial
{
	/// <summary>
	/// Shape of the black hole; the number is fed to the mask shader's _type.
	/// </summary>
	public enum TutorHoleType
	{
		Rect = 0,
		Circle = 1
	}
}
