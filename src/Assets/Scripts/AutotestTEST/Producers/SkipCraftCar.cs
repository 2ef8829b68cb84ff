/*
 * Tries to skip the car craft in the slot from float parameter 0, using the Pay reason. Adds an
 * error if the controller reports failure.
 */
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.AutotestTEST
{
	class SkipCraftCar : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int slotId = (int)data.floatParams[0];
			bool success = GameController.CarCraftController.TryToSkip(slotId,CarCraftController.SkipReason.Pay );
			if (!success) {
				controller.AddError (string.Format ("Cannot skip car craft in slot id = {0}",slotId));
			}
		}
	}
}
