/*
 * Grants resources. Float parameter 0 is added to details and parameter 1 to money, each truncated
 * to int by the cast.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.AutotestTEST
{
	class AddResourcesAutoTestProducer : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			GameController.ResourceController.AddResource (TypeResources.Details, (int)data.floatParams [0]);
			GameController.ResourceController.AddResource (TypeResources.Money, (int)data.floatParams [1]);
		}
	}
}
