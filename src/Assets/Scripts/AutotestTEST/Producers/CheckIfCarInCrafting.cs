/*
 * Checks that the car craft slot named by float parameter 0 is occupied.
 */
using Assets.Scripts.Game.UserData.Craft;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.AutotestTEST
{
	class CheckIfCarInCrafting : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int slotId = (int)data.floatParams[0];
			OneCarCraftData carData = GameController.CarCraftController.GetCraftCar (slotId);
			// A missing slot record and a carID of -1 both count as an empty slot and add an
			// error.
			if (carData == null || carData.carID == -1) {
				controller.AddError (string.Format ("There is no car in slot(id = {0}) in crafting",slotId));
			}
		}
	}
}
