/*
 * Passes when the window chosen in the inspector is not the top open window, according to the
 * window manager.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial.CustomLogic
{
	class IsWindowClose : BaseTutorialCustomLogic
	{
		[SerializeField]
		private WindowId windowID;

		public override bool CheckCustomLogic(List<int> parameters)
		{
			return !WindowManager.Instance.IsWindowOpenOnTop(this.windowID);
		}
	}
}
