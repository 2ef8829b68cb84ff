/*
 * Builds a craft-details quest whose targets come from three optional lists: targetsByID,
 * targetsByTTX and targetsByCraftParams. Each target becomes its own template data entry. A quest
 * with no targets at all is logged as an error and is not created. Award and penalty are per-item
 * rates multiplied by each target's count and then summed.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests
{
	public class DetailsQuestGenerator
	{
		public bool GenerateQuest(QuestController controller, QuestFactory factory, DetailsQuestQueueParams queueParams)
		{
			// Returns false before building anything when the quest limit is reached.
			if (!RaceQuestGenerator.HasFreeQuestPlace(controller))
			{
				return false;
			}

			// Only the resource types are set here. The counts start at zero and are summed after
			// the targets are built.
			var award = new UseResource { type = queueParams.rewardsPerEssense.type };
			var penalty = new UseResource { type = queueParams.penaltiesPerEssense.type };

			var template = new CraftDetailsTemplate(QuestTrigger.CraftDetail, QuestType.CraftDetails, queueParams.timer, queueParams.waiting);

			if (queueParams.targetsByID != null)
			{
				foreach (var target in queueParams.targetsByID)
				{
					var templateData = new CraftDetailsByIdTemplateData();
					templateData.Generate(target);
					template.data.Add(templateData);
				}
			}

			if (queueParams.targetsByTTX != null)
			{
				foreach (var target in queueParams.targetsByTTX)
				{
					var templateData = new CraftDetailsByParamsTemplateData();
					templateData.Generate(target);
					template.data.Add(templateData);
				}
			}

			if (queueParams.targetsByCraftParams != null)
			{
				foreach (var target in queueParams.targetsByCraftParams)
				{
					var templateData = new CraftDetailsByCraftParamsTemplateData();
					templateData.Generate(target);
					template.data.Add(templateData);
				}
			}

			if (template.data.Count == 0)
			{
				Debug.LogErrorFormat("Details quest {0} has no targets", queueParams.ID);
				return false;
			}

			// Example: a reward of 10 per item with targets of count 2 and 3 gives an award of 50.
			// The penalty is built the same way from its own rate.
			foreach (var templateData in template.data)
			{
				award.count += queueParams.rewardsPerEssense.count * templateData.count;
				penalty.count += queueParams.penaltiesPerEssense.count * templateData.count;
			}

			template.award = award;
			template.penalty = penalty;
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
	}
}
