/*
 * Enum with no named members; its values come only from default or casts.
 */
namespace Assets.Scripts.UI.WindowManager
{
	public enum OpenProcess
	{
	}
}
