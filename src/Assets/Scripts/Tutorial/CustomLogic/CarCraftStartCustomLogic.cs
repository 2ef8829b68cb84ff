/*
 * Passes as soon as any craft slot in the user's data holds a car ID of zero or more; parameters
 * are ignored.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.Tutorial.CustomLogic
{
	class CarCraftStartCustomLogic : BaseTutorialCustomLogic
	{
		public override bool CheckCustomLogic(List<int> parameters)
		{
			foreach (var data in GameController.UserData.carCraftData.craftData) {
				if (data.carID >= 0) {
					return true;
				}
			}
			return false;
		}
	}
}
