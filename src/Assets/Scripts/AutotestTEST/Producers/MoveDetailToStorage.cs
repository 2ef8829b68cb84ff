/*
 * Finds the crafting process of the type in float parameter 1 whose detail id matches parameter 0,
 * and moves it to the inventory.
 */
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.Game.Configs;
using System.Linq;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.AutotestTEST
{
	class MoveDetailToStorage : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int id = (int)data.floatParams [0];
			CustomResourceType type = (CustomResourceType)(int)data.floatParams [1];
			ProcessItem detail = GameController.UserData.craftData.GetProcessWithType (type).FirstOrDefault (p => p.detailId == id);
			// With no match, an error is added and nothing moves. With several matches, only the
			// first is used.
			if (detail == null) {
				controller.AddError (string.Format ("There is no details(id = {0},type = {1}) in crafting",id,type));
				return; 
			}
			GameController.CraftPlaceController.MoveToInventory (detail);
		}
	}
}
