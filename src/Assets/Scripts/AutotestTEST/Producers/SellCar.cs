/*
 * Sells the shop's current car, passing false. Element parameters are unused.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserData;

namespace Assets.Scripts.Game.AutotestTEST
{
	class SellCar : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			GameController.ShopCarsController.SellCurrentCar (false);
		}
	}
}
