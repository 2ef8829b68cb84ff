/*
 * Pays to finish a detail's crafting early. It finds the process by the id and type in float
 * parameters 0 and 1, prices the skip by the time left, and resets and skips the process only if
 * the player can afford it.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData.Craft;
using System.Linq;
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.AutotestTEST
{
	class SkipCraftDetail : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int id = (int)data.floatParams [0];
			CustomResourceType type = (CustomResourceType)(int)data.floatParams [1];
			ProcessItem detail = GameController.UserData.craftData.GetProcessWithType (type).FirstOrDefault (p => p.detailId == id);
			// No matching process adds an error and stops here.
			if (detail == null) {
				controller.AddError (string.Format ("There is no details(id = {0},type = {1}) in crafting",id,type));
				return; 
			}
			// For example, an endTime of 1000 with the current time at 940 gives 60, which
			// GetSkipItem turns into a price.
			int remindTime = detail.endTime - GameController.CurrentUnixTime;
			var price = GameController.ConfigManager.CraftPlaceConfig.GetSkipItem (remindTime).price;
			// An unaffordable price or a failed reset leaves the process as it was, with no error
			// added.
			if (GameController.ResourceController.CanUseResource (price)) {
				bool success = GameController.UserData.craftData.ResetProcessItem (detail);
				if (success) {
					GameController.CraftPlaceController.SkipProgress (detail, price, false);
				}
			}
		}
	}
}
