/*
 * Quest that totals resource produced until it reaches the count in its ClickResourceTemplate.
 * CheckQuest passes a bool flag and an int amount. UpdateProgress adds the amount when it
 * qualifies and asks QuestController to complete the quest once the target is reached. The private
 * counters are marked JsonInclude so they go through QuestReader's save and load with the rest of
 * the quest. Finalizing adds the Award to the player's resources before the base hook sets
 * Finalize.
 */
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.GameAnalytics;
using LitJson;

namespace Assets.Scripts.Game.Logic.Quests.Quests
{
    public class ClickResourceQuest : BaseQuest
    {
        [JsonInclude]
        private int progress;

        /// <summary>
        /// Typed copy of the base template. The template constructor sets both, while the
        /// parameterless one leaves this null.
        /// </summary>
        public ClickResourceTemplate Template;

        [JsonInclude]
        private int producedResource;

        public ClickResourceQuest()
        {
        }

        public ClickResourceQuest(ClickResourceTemplate template)
            : base(template)
        {
            Template = template;
            producedResource = 0;
        }

        public override void UpdateProgress(object[] parameters)
        {
            // Null parameters, as passed by UpdateAllProgressQuests and StartQuest, leave progress
            // unchanged.
            if (state != QuestState.InProgress)
                return;
            if (parameters == null)
                return;

            // The caller must pass a bool first and an int second, otherwise the unboxing casts
            // throw.
            var unitResource = (bool) parameters[0];
            var resource = (int) parameters[1];

            // Non-unit resource always counts, and unit resource counts only when the template
            // includes it. With IncludeUnitResource false, a unit amount is skipped.
            if (Template.IncludeUnitResource == unitResource || !unitResource)
                producedResource += resource;

            progress = producedResource;
            // CompleteQuest sets Complete, so later calls stop at the state check and the quest
            // cannot complete twice.
            if (IsComplete())
                GameController.QuestController.CompleteQuest(this);
        }


        public override bool IsComplete()
        {
            return progress >= Template.count;
        }

        public override string Serialize()
        {
            var writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);

            return writer.ToString();
        }

        public override void Deserialize(string serialized)
        {
            JsonMapper.ToObject(serialized, this);
        }

        public override void OnFinalizeQuest()
        {

            // The award is paid and player data invalidated before the base hook switches the
            // state to Finalize.
            GAHelper.Instance.DesignEvent("ReceivedAnAward", Award.ToString(), "Quest");
            GameController.ResourceController.AddResource(Award);
            GameController.UserData.playerData.Invalidate();
            base.OnFinalizeQuest();
        }

        public override void PrintDebug()
        {
            var quest = base.ToString();
            UnityEngine.Debug.LogFormat("{0}\nIncludeUnitResource: {1} \nCount: {2}", quest, Template.IncludeUnitResource, Template.count);
        }

        public override int GetTemplateDataCount()
        {
            return 1;
        }
        public override int GetTemplateDataMaxAmount(int index)
        {
            return Template.count;
        }
        /// <summary>
        /// Reports the running total, which is 0 from construction while the quest waits.
        /// </summary>
        public override int GetTemplateDataCurrentAmount(int index)
        {
            return producedResource;
        }
        public override string GetTemplateDataTargetName(int index)
        {
            return Template.GetTemplateDataTargetName();
        }
        public override string GetTemplateDataTargetDescription(int index)
        {
            return Template.GetTeplateDataTargetDescription();
        }
        public override string GetTemplateDataTargetHeader(int index) {
            return GameController.ConfigManager.QuestGeneratorConfig.clicks.targetHeaderLocaleKey;
        }

        public override string GetQuestDescription() {
            return Template.description;
        }

        public override string GetQuestPlace() {
            return "Uruguai-city";
        }

        public override string GetTemplateDataSpriteForTarget(int index)
        {
            if (Template.IncludeUnitResource)
                return GameController.ConfigManager.QuestGeneratorConfig.GetTargetIcon(global::Assets.Scripts.Game.Configs.QuestTargetIconType.ClickResourceWithUnit, 1);
            return GameController.ConfigManager.QuestGeneratorConfig.GetTargetIcon(global::Assets.Scripts.Game.Configs.QuestTargetIconType.ClickResource, 1);
        }
    }
}
