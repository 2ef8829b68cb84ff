/*
 * Window modality: Modal or Unmodal.
 */
namespace Assets.Scripts.UI.WindowManager
{
	public enum TypeWindow
	{
		Modal,
		Unmodal
	}
}
