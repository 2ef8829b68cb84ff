/*
 * Checks that a crafting process of the given resource type holds the given detail id. Float
 * parameters are the id and then the type, cast to int and to the enum.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Configs;
using System.Collections.Generic;
using Assets.Scripts.Game.UserData.Craft;

namespace Assets.Scripts.Game.AutotestTEST
{
	class CheckDetailInCrafting : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int id = (int)data.floatParams [0];
			CustomResourceType type = (CustomResourceType)(int)data.floatParams [1];
			List<ProcessItem> crafts = GameController.UserData.craftData.GetProcessWithType(type);
			// One match is enough to pass; an empty list or no match adds an error.
			for (int i = 0; i < crafts.Count; i++) {
				if (crafts[i].detailId == id) {
					return;
				}
			}
			controller.AddError (string.Format ("Details with id = {0} is not in crafting",id));
		}
	}
}
