/*
 * Checks that the inventory holds a car with the id in float parameter 0, standing at the place
 * number in parameter 1.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;
using System.Linq;

namespace Assets.Scripts.Game.AutotestTEST
{
	class CheckIfCarInGarage : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int carId = (int)data.floatParams[0];
			int slotId = (int)data.floatParams[1];
			OneReadyCar car = GameController.UserData.inventoryData.cars.FirstOrDefault (c => c.ID == carId);
			// Separate errors distinguish an absent car from one parked in another slot. Only the
			// first car with that id is checked.
			if (car == null) {
				controller.AddError (string.Format ("There is no car (id = {0}) in garage",carId)); 
			} else {
				if (car.placeNum != slotId) {
					controller.AddError (string.Format ("There is no car (id = {0}) in garage in slot (id = {1})",carId,slotId));
				}
			}
		}
	}
}
