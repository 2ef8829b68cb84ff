/*
 * Quest panel for quests with targets. It draws the description, the city, one tile per template
 * target, the award and the penalty. Buttons depend on the stored state: GetButtonCount,
 * GetButtonType and InitButton are read with a button index, and InitButton binds OnButtonCallback
 * to that index. The callback acts on the state held when it fires: accept while waiting, go to
 * work or a paid discard while in progress, collect when complete, and accepting the penalty when
 * failed.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.PusnNotification;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.Quests
{
	internal class TargetsQuestContainer : BaseQuestContainer
	{
		#region Fields

		[SerializeField]
		private UILocale description;
		[SerializeField]
		private UILocale cityLabel;
		[SerializeField]
		private Transform tilesRoot;
		[SerializeField]
		private QuestTile tilePrefab;
		[SerializeField]
		private ResourceDrawer award;
		[SerializeField]
		private ResourceDrawer penalty;
		[SerializeField]
		private GameObject penaltyBlock;
		[SerializeField]
		private GameObject timerBlock;

		[SerializeField]
		private string acceptToken = "QuestWindow_Accept";
		[SerializeField]
		private string goToWorkToken = "QuestWindow_GoToWork";
		[SerializeField]
		private string discardToken = "QuestWindow_Discard";
		[SerializeField]
		private string collectToken = "QuestWindow_Collect";
		[SerializeField]
		private string failToken = "QuestWindow_AcceptPenalty";

		private BaseQuest currentQuest;
		/// <summary>
		/// Copied from quest.state on LoadInfo and afterwards changed only through ChangeState, so
		/// it can differ from the quest's own state.
		/// </summary>
		private QuestState currentState;
		/// <summary>
		/// One WorkshopButton is reused for every go-to-work press.
		/// </summary>
		private readonly WorkshopButton workshopButton = new WorkshopButton();

		#endregion

		#region BaseQuestContainer

		public override void LoadInfo(BaseQuest quest, string cityName)
		{
			currentQuest = quest;
			currentState = quest.state;

			description.SetNewToken(quest.GetQuestDescription());
			// An empty city name leaves the label's previous text, so ReloadInfo, which passes an
			// empty string, keeps the city shown.
			if (!string.IsNullOrEmpty(cityName))
			{
				cityLabel.SetNewToken(cityName);
			}

			ShowMoney();
		}

		public override void ReloadInfo(BaseQuest quest)
		{
			LoadInfo(quest, string.Empty);
			InitQuestAims(quest);
		}

		public override void InitQuestAims(BaseQuest quest)
		{
			GameController.utils.ClearChildren(tilesRoot);
			for (var i = 0; i < quest.GetTemplateDataCount(); i++)
			{
				var tile = Instantiate(tilePrefab);
				tile.transform.SetParent(tilesRoot);
				tile.Init(quest, i);
			}
		}

		public override void ChangeState(QuestState state)
		{
			currentState = state;
			ShowMoney();
		}

		public override UseResource GetCurrentAvard()
		{
			return currentQuest.Award;
		}

		public override void SwitchTimers(bool needTimer)
		{
			timerBlock.SetActive(needTimer);
		}

		/// <summary>
		/// Waiting, Complete and Fail get one button; InProgress gets two (index 0 go to work,
		/// index 1 discard); any other state gets none.
		/// </summary>
		public override int GetButtonCount()
		{
			switch (currentState)
			{
				case QuestState.Waiting:
				case QuestState.Complete:
				case QuestState.Fail:
					return 1;
				case QuestState.InProgress:
					return 2;
				default:
					return 0;
			}
		}

		public override QuestButtonType GetButtonType(int num)
		{
			// Green for collect and for go to work; accept, discard and accept-penalty are blue.
			if (currentState == QuestState.Complete || (currentState == QuestState.InProgress && num == 0))
			{
				return QuestButtonType.Green;
			}
			return QuestButtonType.Blue;
		}

		public override void InitButton(QuestButton targetButton, int num)
		{
			if (targetButton == null)
			{
				return;
			}

			switch (currentState)
			{
				case QuestState.Waiting:
					// The last argument is true only when the time is not negative.
					targetButton.Init(acceptToken, null, currentQuest.endReadyTime, currentQuest.endReadyTime >= 0);
					break;
				case QuestState.InProgress:
					if (num == 0)
					{
						targetButton.Init(goToWorkToken, null, currentQuest.endTime, currentQuest.endTime >= 0);
					}
					else
					{
						targetButton.Init(discardToken, GetDiscardPrice(), 0, false);
					}
					break;
				case QuestState.Complete:
					targetButton.Init(collectToken, currentQuest.Award, 0, false);
					break;
				case QuestState.Fail:
					targetButton.Init(failToken, currentQuest.Penalty, 0, false);
					break;
			}

			// The index is handed back to the callback so it can tell go to work from discard.
			targetButton.SetCallback(OnButtonCallback, num);
		}

		#endregion

		private void ShowMoney()
		{
			// Without an award, the award drawer keeps its previous drawing.
			if (currentQuest.Award != null)
			{
				award.Draw(currentQuest.Award);
			}

			// The penalty block hides when there is no penalty, when its count is zero or less, or
			// once the quest is complete.
			var showPenalty = currentQuest.Penalty != null && currentQuest.Penalty.count > 0 && currentState != QuestState.Complete;
			penaltyBlock.SetActive(showPenalty);
			if (showPenalty)
			{
				penalty.Draw(currentQuest.Penalty);
			}
		}

		private UseResource GetDiscardPrice()
		{
			// The discard is paid in the penalty's resource type, or in the award's type when
			// there is no penalty; the amount is the quest's current discard price.
			var type = currentQuest.Penalty != null ? currentQuest.Penalty.type : currentQuest.Award.type;
			return new UseResource { type = type, count = currentQuest.GetCurrentDiscardPrice() };
		}

		private void OnButtonCallback(int num)
		{
			switch (currentState)
			{
				case QuestState.Waiting:
					GameController.QuestController.StartQuest(currentQuest);
					GameController.PushManager.UpdateLastUserAction(LastUserAction.AcceptContract);
					break;
				case QuestState.InProgress:
					if (num == 0)
					{
						// The panel closes only when ApplyAction reports true.
						if (workshopButton.ApplyAction(currentQuest))
						{
							Close();
						}
					}
					else
					{
						Discard();
					}
					break;
				case QuestState.Complete:
					GameController.QuestController.FinalizeQuest(currentQuest);
					GameController.RateController.ShowRate();
					Close();
					break;
				case QuestState.Fail:
					GameController.QuestController.RemoveQuest(currentQuest);
					Close();
					break;
			}
		}

		private void Discard()
		{
			var price = GetDiscardPrice();
			// A discard price of zero or less skips payment; otherwise an unaffordable price opens
			// the mini bank and returns, leaving the quest untouched, and payment happens before
			// DiscardQuest.
			if (price.count > 0)
			{
				if (!GameController.ResourceController.CanUseResource(price))
				{
					GameController.utils.ShowMiniBank(price, "QuestDiscard");
					return;
				}
				GameController.ResourceController.UseResource(price);
			}

			GameController.QuestController.DiscardQuest(currentQuest);
			Close();
		}
	}
}
