/*
 * Takes the car out of the craft slot given by float parameter 0 through the car craft controller.
 */
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.AutotestTEST
{
	class MoveCarToGarage : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int slotId = (int)data.floatParams[0];
			int canMove = GameController.CarCraftController.GetCarFromSlot(slotId);
			// A negative return from GetCarFromSlot counts as failure and is reported.
			if (canMove < 0) {
				controller.AddError (string.Format ("Cannot move car to garage from slot id = {0}",slotId));
			}
		}
	}
}
