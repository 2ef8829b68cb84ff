/*
 * Window data that carries a single integer id for the car craft window.
 */
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Components
{
	public class CarCraftWindowData : BaseWindowData
	{
		public int id;
	}
}
