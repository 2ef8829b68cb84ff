/*
 * Serves as the base for detail-crafting quest targets, holding how many details are needed, their
 * tier and their detail type, with defaults of count 1 and tier 1. Subclasses define matching and
 * text; this base supplies the shared kind test, the kind name, the header locale key and the
 * per-detail penalty, which all read the global config.
 */
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public abstract class CraftDetailsTemplateData
    {
        public int count = 1;
        public int tier = 1;
        public CustomResourceType detailType;

        protected CraftDetailsTemplateData()
        {
        }

        public abstract bool Check(OneCustomResourceConfig detail);

        public abstract string GetTemplateDataTargetName();

        public abstract string GetTemplateDataTargetDescription();

        public string GetTemplateDataTargetHeader()
        {
            return GameController.ConfigManager.QuestGeneratorConfig.details.targetHeaderLocaleKey;
        }

        public int GetOneDetailPenalty()
        {
            var award = GameController.ConfigManager.QuestGeneratorConfig.details.penalties.GetQuestParam(QuestType.CraftDetails);
            // Clamps tier into the list. Tier 0 or below reads index 0, and a tier above the list
            // reads the last entry: with three entries, tier 5 uses index 2.
            var index = tier <= 0 ? 0 : tier - 1;
            if (index >= award.awardPerEssense.Count)
            {
                index = award.awardPerEssense.Count - 1;
            }
            return award.awardPerEssense[index];
        }

        protected bool CheckKind(OneCustomResourceConfig detail)
        {
            // A tier of 0 or less accepts a detail of any tier.
            return detail != null && detail.type == detailType && (tier <= 0 || detail.tier == tier);
        }

        protected string GetKindName()
        {
            var locale = GameController.ConfigManager.InventoryConfig.GetDetailLocale(detailType);
            // Falls back to the enum name when the config has no locale entry for the type.
            return locale != null ? Locale.Locale.Instance.GetLocale(locale.localeKey) : detailType.ToString();
        }
    }
}
