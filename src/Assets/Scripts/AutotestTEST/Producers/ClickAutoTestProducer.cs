/*
 * Finds a scene object by the name in string parameter 0 and invokes its Button's onClick
 * listeners directly, without an input event.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Assets.Scripts.Game.AutotestTEST
{
	class ClickAutoTestProducer : BaseAutoTestProducer
	{
	
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			GameObject target = GameObject.Find (data.stringParams [0]);
			Button button = target.GetComponent<Button> ();
			if (button != null) {
				button.onClick.Invoke ();
			}
		}
	}
}
