namespace Assets.Scripts.Game.Controlls
{
	/// <summary>
	/// Rendering quality picked from the measured FPS; saved as int in PlayerPrefs "RenderType".
	/// </summary>
	public enum RenderType
	{
		LOW = 0,
		MID = 1,
		HIGH = 2
	}
}
