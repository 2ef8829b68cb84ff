/*
 * Describes a detail-crafting quest target identified by one resource ID within a detail type.
 * Check compares only type and ID, so tier is not tested here and only feeds the penalty and the
 * description. The name comes from the inventory config entry, or is empty when no entry exists.
 */
using Assets.Scripts.Game.Configs;
using LitJson;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class CraftDetailsByIdTemplateData : CraftDetailsTemplateData
    {
        [JsonInclude] private string dataType = "CraftDetailsByIdTemplateData";
        private const string descriptionToken = "QUEST_CRAFTDETAILS_BYID_DESCRIPTION";

        public int detailId;

        public CraftDetailsByIdTemplateData()
        {
        }

        public void Generate(DetailsByIDGeneratorParams t)
        {
            detailId = t.ID;
            detailType = t.type;
            count = t.count;
            tier = t.tier;
        }

        public override bool Check(OneCustomResourceConfig detail)
        {
            // A null detail fails instead of throwing.
            return detail != null && detail.type == detailType && detail.GetID() == detailId;
        }

        public override string GetTemplateDataTargetName()
        {
            var detail = GameController.ConfigManager.InventoryConfig.GetResource(detailId, detailType);
            return detail != null ? Locale.Locale.Instance.GetLocale(detail.GetName()) : string.Empty;
        }

        public override string GetTemplateDataTargetDescription()
        {
            // Slots: {0} kind name, {1} tier; the specific detail name is not passed.
            return string.Format(Locale.Locale.Instance.GetLocale(descriptionToken), GetKindName(), tier);
        }
    }
}
