/*
 * Looks up the inventory resource config for the id and type in float parameters 0 and 1, then
 * starts crafting it, passing false. The outcome is not checked.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.AutotestTEST
{
	class StartCraftDetail : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int id = (int)data.floatParams [0];
			CustomResourceType type = (CustomResourceType)(int)data.floatParams [1];
			OneCustomResourceConfig cfg = GameController.ConfigManager.InventoryConfig.GetResource (id, type);
			GameController.CraftPlaceController.StartCraftDetail (cfg, false);
		}
	}
}
