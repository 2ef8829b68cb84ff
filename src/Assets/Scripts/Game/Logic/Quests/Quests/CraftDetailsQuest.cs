/*
 * Tracks a quest that asks the player to hold given counts of crafted details, one target per
 * entry in the template's data list, by reading current counts from the inventory. UpdateProgress
 * moves the quest to complete through the quest controller when every target is met, and back to
 * restart if the details are later lost. Finalizing grants the award and takes the listed details
 * from the inventory, and discarding also removes them. The discard price charges a penalty for
 * each detail still missing, and the state round-trips through LitJson.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Quests.Templates;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests.Quests
{
    public class CraftDetailsQuest : BaseQuest
    {
        public CraftDetailsTemplate detailTemplate;

        /// <summary>
        /// Leaves detailTemplate unset, so it has to be filled, for example by Deserialize, before
        /// any member that reads its data runs.
        /// </summary>
        public CraftDetailsQuest()
        {
        }

        public CraftDetailsQuest(CraftDetailsTemplate template)
            : base(template)
        {
            detailTemplate = template;
        }

        public override bool IsComplete()
        {
            // Every entry is checked with no early exit, and an empty data list counts as
            // complete.
            var complete = true;
            foreach (var data in detailTemplate.data)
            {
                int count = GameController.Inventory.GetCountDetails(data);
                if (count < data.count)
                {
                    complete = false;
                }
            }

            return complete;
        }

        public override string Serialize()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            // Writes the public state of the whole object, including detailTemplate, as compact
            // JSON.
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public override void Deserialize(string serialized)
        {
            // Fills this existing instance in place instead of returning a new quest.
            JsonMapper.ToObject<CraftDetailsQuest>(serialized, this);
        }

        public override void UpdateProgress(object[] parameters = null)
        {
            // Quests in any other state are left alone, so only active or already completed quests
            // react.
            if (state != QuestState.InProgress && state != QuestState.Complete)
            {
                return;
            }

            // Completion can be undone: if details drop below a target after completing, the quest
            // is restarted rather than staying complete.
            if (IsComplete())
            {
                if (state == QuestState.InProgress)
                {
                    GameController.QuestController.CompleteQuest(this);
                }
            }
            else
            {
                if (state == QuestState.Complete)
                {
                    GameController.QuestController.RestartQuest(this);
                }
            }
        }

        public override void OnFinalizeQuest()
        {
            base.OnFinalizeQuest();
            // The analytics event is sent before the award is added to resources.
            GameAnalytics.GAHelper.Instance.DesignEvent("ReceivedAnAward", Award.ToString(), "Quest");
            GameController.ResourceController.AddResource(Award);
            GameController.UserData.playerData.Invalidate();

            //delete details
            foreach (var data in detailTemplate.data)
            {
                // Each target's details are taken from the inventory, the same way as on discard.
                GameController.Inventory.RemoveDetailsFromInventory(data);
            }
        }

        public override void PrintDebug()
        {
            var headers = base.ToString();
            var paramStr = "Params: ";
            foreach (var data in detailTemplate.data)
            {
                // Only entries of this subtype are printed, so other entry types add nothing to
                // the parameter line.
                if (data is CraftDetailsByCraftParamsTemplateData)
                {
                    paramStr += string.Format("{0},{1},{2},tier:{3},type:{4},count:{5}\n",
                        ((CraftDetailsByCraftParamsTemplateData) data).param1,
                        ((CraftDetailsByCraftParamsTemplateData) data).param2,
                        ((CraftDetailsByCraftParamsTemplateData) data).param3,
                        ((CraftDetailsByCraftParamsTemplateData) data).tier,
                        ((CraftDetailsByCraftParamsTemplateData) data).detailType,
                        ((CraftDetailsByCraftParamsTemplateData) data).count);
                }
            }

            Debug.LogFormat("{0}\n {1}", headers, paramStr);
        }

        public override void OnDiscardQuest()
        {
            base.OnDiscardQuest();
            foreach (var data in detailTemplate.data)
            {
                GameController.Inventory.RemoveDetailsFromInventory(data);
            }
        }

        public override int GetCurrentDiscardPrice()
        {
            int pen = 0;
            foreach (var data in detailTemplate.data)
            {
                int count = GameController.Inventory.GetCountDetails(data);
                // Missing count is clamped at zero; needing 5 and holding 2 with a penalty of 10
                // adds 3 * 10 = 30, while holding 7 adds nothing.
                int c = Mathf.Max(0, data.count - count);
                int p = data.GetOneDetailPenalty();
                pen += Mathf.CeilToInt(p * c);
            }
            return pen;
        }

        public override int GetTemplateDataCount()
        {
            return detailTemplate.data.Count;
        }

        /// <summary>
        /// Index must be below GetTemplateDataCount(); no range check is made here.
        /// </summary>
        public override int GetTemplateDataMaxAmount(int index)
        {
            return detailTemplate.data[index].count;
        }

        public override int GetTemplateDataCurrentAmount(int index)
        {
            return GameController.Inventory.GetCountDetails(detailTemplate.data[index]);
        }

        public override string GetTemplateDataTargetName(int index)
        {
            return detailTemplate.data[index].GetTemplateDataTargetName();
        }

        public override string GetTemplateDataTargetHeader(int index)
        {
            return detailTemplate.data[index].GetTemplateDataTargetHeader();
        }

        public override string GetTemplateDataTargetDescription(int index)
        {
            return detailTemplate.data[index].GetTemplateDataTargetDescription();
        }

        public override string GetQuestDescription()
        {
            return template.description;
        }
        

        public override string GetQuestPlace()
        {
            // The same place string is returned whatever the template holds.
            return "Uruguai-city";
        }

        public override string GetTemplateDataSpriteForTarget(int index)
        {
            CustomResourceType customResourceType = detailTemplate.data[index].detailType;
            QuestTargetIconType template = QuestTargetIconType.CraftBody;
            // Detail types with no case keep the CraftBody default.
            switch (customResourceType)
            {
                case CustomResourceType.Body:
                    template = QuestTargetIconType.CraftBody;
                    break;
                case CustomResourceType.Chassis:
                    template = QuestTargetIconType.CraftChassis;
                    break;
                case CustomResourceType.Engine:
                    template = QuestTargetIconType.CraftEngine;
                    break;
            }

            int tr = detailTemplate.data[index].tier;

            // The icon is looked up from the config by icon type and the entry's tier.
            string sprite = GameController.ConfigManager.QuestGeneratorConfig.GetTargetIcon(template, tr);
            return sprite;
        }
    }
}
