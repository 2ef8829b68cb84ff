namespace Assets.Scripts.UI.WindowManager
{
	/// <summary>A window that the WindowManager opens and closes (BaseWindow).</summary>
	public interface IWindow
	{
	}
}
