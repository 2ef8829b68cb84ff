/*
 * Passes when the first craft slot's target time is already earlier than the current Unix time;
 * with no slots it returns false.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.Tutorial.CustomLogic
{
	class CraftCarCustomLogic : BaseTutorialCustomLogic
	{
		public override bool CheckCustomLogic(List<int> parameters)
		{
			if (GameController.UserData.carCraftData.craftData.Count >= 1) {
				return GameController.UserData.carCraftData.craftData[0].targetCraftTime < GameController.CurrentUnixTime;
			}
			return false;
		}
	}
}
