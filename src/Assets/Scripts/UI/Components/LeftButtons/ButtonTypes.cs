namespace Assets.Scripts.UI.Components.LeftButtons
{
	/// <summary>
	/// Buttons of the left rotation panel.
	/// </summary>
	public enum ButtonTypes
	{
		Settings
	}
}
