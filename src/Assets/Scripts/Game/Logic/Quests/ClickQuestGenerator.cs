/*
 * Builds a click-resource quest from queue parameters and adds it to the controller when there is
 * room for another quest. Award and penalty are both looked up by the target count in their own
 * interval tables and scaled by that table's coefficient.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests
{
	public class ClickQuestGenerator
	{
		public bool GenerateQuest(QuestController controller, QuestFactory factory, ClicksQuestQueueParams queueParams)
		{
			if (!RaceQuestGenerator.HasFreeQuestPlace(controller))
			{
				return false;
			}

			var target = queueParams.target;
			var template = new ClickResourceTemplate(QuestTrigger.Resource, QuestType.ClickResource, queueParams.timer, queueParams.waiting, target.withUnits);
			template.count = target.count;

			template.award = GetMoneyForCount(queueParams.rewards, target.count);
			template.penalty = GetMoneyForCount(queueParams.penalties, target.count);
			template.description = queueParams.descriptionLocale;
			template.isAwardModified = queueParams.canModifyAwardForvideo;
			template.isPenaltySkippable = queueParams.canSkipPenaltyForVideo;
			if (queueParams.canModifyAwardForvideo)
			{
				template.modifyers = queueParams.videoModifyers;
			}

			BaseQuest quest = factory.Create(template);
			// Generated quests are non-blocking and carry the queue entry's ID.
			quest.isBlocker = false;
			quest.id = queueParams.ID;

			controller.AddQuest(quest);
			return true;
		}

		/// <summary>
		/// Uses the first interval whose min-max range contains count, and falls back to the last
		/// interval when none does. A null or empty table yields an empty resource. Example:
		/// intervals 1–10 worth 5 and 11–20 worth 8, with a coefficient of 1.3: count 3 gives
		/// ceil(6.5) = 7, while counts 12 and 30 both give ceil(10.4) = 11.
		/// </summary>
		private UseResource GetMoneyForCount(MoneyConfig<ClickIntervalParam> money, int count)
		{
			if (money == null || money.awardPerEssense == null || money.awardPerEssense.Count == 0)
			{
				return new UseResource();
			}

			ClickIntervalParam interval = money.awardPerEssense[money.awardPerEssense.Count - 1];
			foreach (var param in money.awardPerEssense)
			{
				if (count >= param.minCount && count <= param.maxCount)
				{
					interval = param;
					break;
				}
			}

			return new UseResource
			{
				type = interval.value.type,
				count = Mathf.CeilToInt(interval.value.count * money.awardCoeff)
			};
		}
	}
}
