/*
 * Race step shown while a race runs. FillData rebuilds one QuestRaceTile per current place under
 * root, and the single blue button gets the in-progress token, no price and the quest's
 * endLockTime. Pressing it does nothing beyond returning true.
 */
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.Quests.Races
{
	internal class RaceProgressStepContainer : BaseRaceContainer
	{
		[SerializeField]
		private Transform root;
		[SerializeField]
		private QuestRaceTile tilePrefab;
		[SerializeField]
		private string buttonToken = "RACE_IN_PROGRESS";

		private SimpleRaceQuest quest;

		public override void FillData(SimpleRaceQuest quest)
		{
			this.quest = quest;
			// Old tiles are removed first so repeated fills do not stack; each new tile gets its
			// index into the list GetCurrentPlaces returns.
			GameController.utils.ClearChildren(root);

			var places = quest.GetCurrentPlaces();
			for (var i = 0; i < places.Count; i++)
			{
				var tile = Instantiate(tilePrefab);
				tile.transform.SetParent(root);
				tile.Init(quest, i);
			}
		}

		public override QuestButtonType GetButtonType(int num)
		{
			return QuestButtonType.Blue;
		}

		public override void InitTargetButton(QuestButton targetButton, int num)
		{
			targetButton.Init(buttonToken, null, quest.endLockTime, true);
		}

		public override bool OnProgress(WorkshopButton workshopButton, int num)
		{
			// the race goes on without the window
			return true;
		}
	}
}
