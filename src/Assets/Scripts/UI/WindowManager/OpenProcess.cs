namespace Assets.Scripts.UI.WindowManager
{
	/// <summary>
	/// How a window is opened; set per window in the inspector (BaseWindow.openProcess). No value is named in code.
	/// </summary>
	public enum OpenProcess
	{
	}
}
