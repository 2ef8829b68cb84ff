/*
 * Hires the unit whose id is in float parameter 0 onto the workplace in parameter 1. It reports no
 * error itself; a CheckIfUnitHired step can verify the outcome.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.Game.AutotestTEST
{
	class HireUnit : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			int unitId = (int)data.floatParams [0];
			int place = (int)data.floatParams [1];
            GameController.UnitController.HireUnitOnWorkplace(unitId, place);

        }
    }
}
