/*
 * Passes when the quest with this fixed ID exists and its state, cast to int, equals
 * parameters[1]; a missing quest gives false.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.Tutorial.CustomLogic
{
	class TutorQuestCustomLogic : BaseTutorialCustomLogic
	{
		public override bool CheckCustomLogic(List<int> parameters)
		{
			var quest = GameController.QuestController.GetQuestByID(-100500);

			if (quest == null) {
				return false;
			}

			var requireState = parameters[1];

			return (int) quest.state == requireState;
		}
	}
}
