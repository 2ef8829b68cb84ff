/*
 * Saves a screenshot named after GameController's current Unix time with a .png extension. Element
 * parameters are ignored.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.AutotestTEST
{
	class ScreenshotAutoTestProducer : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			Application.CaptureScreenshot (GameController.CurrentUnixTime.ToString () + ".png");
		}
	}
}
