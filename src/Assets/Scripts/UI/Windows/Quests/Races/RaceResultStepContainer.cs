/*
 * Final race step. It shows the place taken and the total award, and offers one green collect
 * button priced with that award. Pressing it finalizes the quest through the quest controller,
 * then asks the rate controller to show its prompt.
 */
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.Quests.Races
{
	internal class RaceResultStepContainer : BaseRaceContainer
	{
		[SerializeField]
		private UILocale placeLabel;
		[SerializeField]
		private ResourceDrawer award;
		[SerializeField]
		private string buttonToken = "RACE_COLLECT_AWARD";

		private SimpleRaceQuest quest;

		public override void FillData(SimpleRaceQuest quest)
		{
			this.quest = quest;
			// The place number goes in as a parameter of the label's localized text rather than as
			// a token.
			placeLabel.SetParams(quest.resultPlace);
			award.Draw(quest.GetTotalAward());
		}

		public override QuestButtonType GetButtonType(int num)
		{
			return QuestButtonType.Green;
		}

		public override void InitTargetButton(QuestButton targetButton, int num)
		{
			targetButton.Init(buttonToken, quest.GetTotalAward(), 0, false);
		}

		public override bool OnProgress(WorkshopButton workshopButton, int num)
		{
			GameController.QuestController.FinalizeQuest(quest);
			GameController.RateController.ShowRate();
			return true;
		}
	}
}
