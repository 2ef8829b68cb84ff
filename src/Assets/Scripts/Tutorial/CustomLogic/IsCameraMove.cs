/*
 * Passes while the view path controller reports camera movement; tutorial parameters are ignored.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.Tutorial.CustomLogic
{
	class IsCameraMove : BaseTutorialCustomLogic
	{
		public override bool CheckCustomLogic(List<int> parameters)
		{
			return GameController.ViewPathController.IsMoving;
		}
	}
}
