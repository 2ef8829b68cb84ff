/*
 * Compares the inventory count of a detail, chosen by id and type from float parameters 0 and 1,
 * against the expected count in parameter 2. Any difference adds an error.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.AutotestTEST
{
	class CheckDetailInInventory : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int id = (int)data.floatParams [0];
			CustomResourceType type = (CustomResourceType)(int)data.floatParams [1];
			int expected = (int)data.floatParams [2];
			int current = GameController.Inventory.GetCountDetails (id, type);
			if (current != expected) {
                controller.AddError(string.Format("Details count:{0}, expected: {1}", current, expected));
			}
		}			
	}
}
