/*
 * Interface with no members, so any class can implement it without code.
 */
namespace Assets.Scripts.UI.WindowManager
{
	public interface IWindow
	{
	}
}
