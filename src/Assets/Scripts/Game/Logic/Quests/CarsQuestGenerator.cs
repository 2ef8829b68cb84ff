/*
 * Builds craft-car quests in two ways and adds them to the quest controller. The config-driven
 * overload rolls timers, a block state, the target count and per-target data from the generator
 * config, and it may mark one target as blocked. The queue overload turns a fixed queue entry into
 * targets by id, by stats and of any kind, and sums the award and penalty per target. It refuses
 * when the garage already holds its maximum number of quests. Both overloads set the description
 * and video-related flags on a template before the factory turns it into a quest.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests
{
	public class CarsQuestGenerator : BaseGenerator
	{
		public CarsQuestGenerator()
		{
		}

		public override void GenerateQuest(QuestController controller,QuestFactory factory)
		{
			BaseQuestTypeParams<int, CarsQuestParams> carsGeneratorConfig = GameController.ConfigManager.QuestGeneratorConfig.cars;
			int timerMinuts = carsGeneratorConfig.waitings.GetQuestParam(QuestType.CraftCar).GetValue();
			int timerSeconds = carsGeneratorConfig.timers.GetQuestParam(QuestType.CraftCar).GetTimeByType();
			int blockPropability = carsGeneratorConfig.blockers.GetQuestParam(QuestType.CraftCar).GetBlockedState() ? 1 : 0;
			int targetsCount = carsGeneratorConfig.targetsCount.GetQuestParam(QuestType.CraftCar).GetTargetsCount();

			// Unity's integer Random.Range excludes the max, so with 3 targets the blocked index
			// is 0, 1 or 2. The value -1 matches no index when the quest is not blocked.
			int i = blockPropability == 0 ? -1 : Random.Range(0, targetsCount);

			int damountMoney = 0;
			int damountPenalty = 0;

			Debug.LogError("Blocked num: " + i);

			CraftCarTemplate template = new CraftCarTemplate(QuestTrigger.Car, QuestType.CraftCar, timerSeconds, timerMinuts);

			for (int index = 0; index < targetsCount; index++)
			{
				CarCraftTemplateData templateData = carsGeneratorConfig.uniqueParams.GetQuestParam(QuestType.CraftCar).GenerateTemplateData();
				// At most one target gets the blocked flag, the one whose index equals i.
				templateData.Generate(carsGeneratorConfig, timerSeconds, i == index);
				template.data.Add(templateData);

				float amountMoneyCoeff = carsGeneratorConfig.rewards.GetQuestParam(QuestType.CraftCar).awardCoeff;
				// The per-essence tables are indexed by tier minus one, so tier 1 reads entry 0.
				int amountMoneyPerEssense = carsGeneratorConfig.rewards.GetQuestParam(QuestType.CraftCar).awardPerEssense[templateData.tier - 1];
				// Each target is rounded up on its own: 10 per essence, count 3 and coeff 1.25
				// give 37.5, which is stored as 38.
				damountMoney += Mathf.CeilToInt(amountMoneyPerEssense * templateData.count * amountMoneyCoeff);

				float amountPenatlyCoeff = carsGeneratorConfig.penalties.GetQuestParam(QuestType.CraftCar).awardCoeff;
				int amountPenaltyPerEssense = carsGeneratorConfig.penalties.GetQuestParam(QuestType.CraftCar).awardPerEssense[templateData.tier - 1];
				damountPenalty += Mathf.CeilToInt(amountPenaltyPerEssense * templateData.count * amountPenatlyCoeff);
			}

			Debug.LogError("Generator dont support award and penalty yet!!!");
			template.description = carsGeneratorConfig.descriptionPool.GetQuestParam(QuestType.CraftCar).GetRandomDescription();
			template.isAwardModified = GameController.ConfigManager.QuestGeneratorConfig.canModifyAwardForvideo;
			// Video modifiers are copied only when the award can be modified for video.
			if (template.isAwardModified)
			{
				template.modifyers = GameController.ConfigManager.QuestGeneratorConfig.videoModifyers;
			}
			template.isPenaltySkippable = GameController.ConfigManager.QuestGeneratorConfig.canSkipPenaltyForVideo;
			BaseQuest quest = factory.Create(template);
			quest.isBlocker = blockPropability > 0;

			controller.AddQuest(quest);
		}

		public bool GenerateQuest(QuestController controller, QuestFactory factory, CarsQuestQueueParams queueParams)
		{
			int gradeLevel = GameController.LocationController.Data.gradeLevel;
			// The quest limit is looked up by the location's grade level, so the table needs an
			// entry for each level.
			int maxContracts = GameController.ConfigManager.QuestGeneratorConfig.maxQuestsPerGarage[gradeLevel];
			// Example: a limit of 3 with 3 quests already listed returns false and adds nothing.
			if (controller.QuestList.Count >= maxContracts)
				return false;

			int timerMinutes = queueParams.timer;
			int timerSeconds = queueParams.waiting;
			UseResource damountMoney = new UseResource() { type = queueParams.rewardsPerEssense.type };
			UseResource damountPenalty = new UseResource() { type = queueParams.penaltiesPerEssense.type };


			CraftCarTemplate template = new CraftCarTemplate(QuestTrigger.Car, QuestType.CraftCar, timerMinutes, timerSeconds);

			// Each of the three target lists may be null and is then skipped.
			if (queueParams.targetsByID != null)
				foreach (CarsByIDGeneratorParams targetsByIDGeneratorParam in queueParams.targetsByID)
				{
					CarCraftTemplateDataByID templateData = new CarCraftTemplateDataByID();
					templateData.Generate(targetsByIDGeneratorParam);
					template.data.Add(templateData);

					int amountMoneyPerEssense = queueParams.rewardsPerEssense.count;
					// The award and penalty grow by the per-essence count times the target count.
					// With 10 per essence and targets of count 2 and 3, the award is 50.
					damountMoney.count += Mathf.CeilToInt(amountMoneyPerEssense * templateData.count);

					int amountPenaltyPerEssense = queueParams.penaltiesPerEssense.count;
					damountPenalty.count += Mathf.CeilToInt(amountPenaltyPerEssense * templateData.count);
				}

			if (queueParams.targetsByTTX != null)
				foreach (CarsByTTXGeneratorParams targetsByTTXGeneratorParam in queueParams.targetsByTTX)
				{
					CarCraftTemplateDataByParams templateData = new CarCraftTemplateDataByParams();
					templateData.Generate(targetsByTTXGeneratorParam);
					template.data.Add(templateData);

					int amountMoneyPerEssense = queueParams.rewardsPerEssense.count;
					damountMoney.count += Mathf.CeilToInt(amountMoneyPerEssense * templateData.count);

					int amountPenaltyPerEssense = queueParams.penaltiesPerEssense.count;
					damountPenalty.count += Mathf.CeilToInt(amountPenaltyPerEssense * templateData.count);
				}

			if (queueParams.targetsAny != null)
				foreach (CarsAnyGeneratorParams targetsAnyGeneratorParam in queueParams.targetsAny)
				{
					CarCraftTemplateDataAny templateData = new CarCraftTemplateDataAny();
					templateData.Generate(targetsAnyGeneratorParam);
					template.data.Add(templateData);

					int amountMoneyPerEssense = queueParams.rewardsPerEssense.count;
					damountMoney.count += Mathf.CeilToInt(amountMoneyPerEssense * templateData.count);

					int amountPenaltyPerEssense = queueParams.penaltiesPerEssense.count;
					damountPenalty.count += Mathf.CeilToInt(amountPenaltyPerEssense * templateData.count);
				}

			// The resource types come from the queue entry, and the counts are the sums above, or
			// zero if there are no targets.
			template.award = damountMoney;
			template.penalty = damountPenalty;

			template.description = queueParams.descriptionLocale;
			template.isAwardModified = queueParams.canModifyAwardForvideo;
			template.isPenaltySkippable = queueParams.canSkipPenaltyForVideo;
			if (queueParams.canModifyAwardForvideo)
			{
				template.modifyers = queueParams.videoModifyers;
			}
			BaseQuest quest = factory.Create(template);
			quest.isBlocker = false;
			// Queue quests are never blockers, and they take their id from the queue entry.
			quest.id = queueParams.ID;

			controller.AddQuest(quest);

			// True means a quest was created and added.
			return true;
		}
	}
}
