/*
 * Simulates a tap on a TapnHoldButton found in the scene by calling its down and up handlers back
 * to back. Nothing happens if none is found.
 */
using System;
using UnityEngine;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UI;
using UnityEngine.UI;

namespace Assets.Scripts.Game.AutotestTEST
{
	class ClickOnMainButton : BaseAutoTestProducer
	{
		public override void TEST(OneAutoTestElement data, AutotestController controller)
		{
			TapnHoldButton button =(TapnHoldButton)UnityEngine.Object.FindObjectOfType (typeof(TapnHoldButton));
			if (button != null) {
				button.OnTapButtonDown ();
				button.OnTapButtonUp ();
			}
		}
	}
}
