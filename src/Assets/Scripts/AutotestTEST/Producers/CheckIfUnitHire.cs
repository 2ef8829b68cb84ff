/*
 * Adds an error unless the unit controller reports the unit whose id is in float parameter 0 as
 * hired.
 */
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.AutotestTEST
{
	class CheckIfUnitHire : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int unitId = (int)data.floatParams [0];
			bool isHired = GameController.UnitController.IsUnitHired (unitId);
			if (!isHired) {
				controller.AddError (string.Format ("Unit with id = {0} is not hired",unitId));
			}
		}
	}
}
