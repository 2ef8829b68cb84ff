/*
 * Compares the current Details resource total with float parameter 0, cast to int, and adds an
 * error when they differ.
 */
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.AutotestTEST
{
	class CheckDetailsCointAutoTestProducer : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int expected = (int)data.floatParams [0];
			int current = GameController.ResourceController.GetResource (TypeResources.Details);
			if (current != expected) {
				controller.AddError (string.Format("Details count:{0}, espected: {1}",current,expected));
			}
		}
	}
}
