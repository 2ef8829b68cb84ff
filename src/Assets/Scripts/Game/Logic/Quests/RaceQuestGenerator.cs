/*
 * Builds a simple race quest from queue parameters and adds it to the controller. Missing race
 * params, places and rewards are filled with empty defaults. HasFreeQuestPlace is the shared limit
 * check that the click, details and race generators all call first.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests
{
	public class RaceQuestGenerator
	{
		public bool GenerateQuest(QuestController controller, QuestFactory factory, RaceQuestQueueParams queueParams)
		{
			if (!HasFreeQuestPlace(controller))
			{
				return false;
			}

			var template = new RaceTemplate(QuestTrigger.Car, QuestType.SimpleRace, queueParams.timer, queueParams.waiting);
			template.raceType = queueParams.type;
			template.difficultly = queueParams.difficultly;
			template.raceTime = queueParams.raceTime;
			template.price = queueParams.price;
			template.raceParams = queueParams.raceParams ?? new GeneralOneRaceParams();
			template.places = queueParams.places ?? new List<Configs.OneRacePlace>();
			template.rewards = queueParams.rewards ?? new List<OneRaceReward>();

			// Random.Range with ints excludes the upper bound, so any listed car can be picked.
			// With no cars listed, targetCarID keeps its template value.
			if (queueParams.targetCarID != null && queueParams.targetCarID.Count > 0)
			{
				template.targetCarID = queueParams.targetCarID[Random.Range(0, queueParams.targetCarID.Count)];
			}

			// The award is a copy of the reward with the largest count. Example: rewards of 100
			// and 250 give an award of 250. With no rewards, the award is an empty resource.
			UseResource bestReward = null;
			foreach (var reward in template.rewards)
			{
				if (bestReward == null || reward.reward.count > bestReward.count)
				{
					bestReward = reward.reward;
				}
			}

			template.award = bestReward != null ? new UseResource(bestReward) : new UseResource();
			// The penalty takes the price's type, or the award's type when there is no price.
			template.penalty = new UseResource
			{
				type = template.price != null ? template.price.type : template.award.type,
				count = queueParams.penalty
			};
			template.description = queueParams.descriptionLocale;
			template.isAwardModified = queueParams.canModifyAwardForvideo;
			template.isPenaltySkippable = queueParams.canSkipPenaltyForVideo;
			if (queueParams.canModifyAwardForvideo)
			{
				template.modifyers = queueParams.videoModifyers;
			}

			BaseQuest quest = factory.Create(template);
			quest.isBlocker = false;
			quest.id = queueParams.ID;

			controller.AddQuest(quest);
			return true;
		}

		/// <summary>
		/// The location grade is clamped into the list's range, so grades past the end reuse the
		/// last limit. Example: limits [2, 3, 4] at grade 7 allow up to 4 quests.
		/// </summary>
		public static bool HasFreeQuestPlace(QuestController controller)
		{
			var maxQuests = GameController.ConfigManager.QuestGeneratorConfig.maxQuestsPerGarage;
			if (maxQuests == null || maxQuests.Count == 0)
			{
				return true;
			}

			var gradeLevel = Mathf.Clamp(GameController.UserData.locationData.gradeLevel, 0, maxQuests.Count - 1);
			return controller.QuestList.Count < maxQuests[gradeLevel];
		}
	}
}
