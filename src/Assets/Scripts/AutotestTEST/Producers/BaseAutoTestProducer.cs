/*
 * Abstract action run for one test element; it receives the controller so it can report errors.
 */
namespace Assets.Scripts.Game.AutotestTEST
{
	abstract class BaseAutoTestProducer 
	{
		public abstract void TEST(OneAutoTestElement data, AutotestController controller);
	}
}
