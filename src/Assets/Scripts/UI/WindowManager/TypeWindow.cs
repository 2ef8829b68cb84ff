namespace Assets.Scripts.UI.WindowManager
{
	/// <summary>
	/// Modal windows stack up and block the scene; unmodal ones (HUDs) stay open side by side.
	/// </summary>
	public enum TypeWindow
	{
		Modal,
		Unmodal
	}
}
