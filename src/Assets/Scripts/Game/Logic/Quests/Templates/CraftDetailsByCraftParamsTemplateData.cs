/*
 * Describes a detail-crafting quest target matched by kind (type and tier) plus an exact triple of
 * custom params. Generate copies all fields from generator params. Check first applies the base
 * kind test, then builds a CustomParams from the three values and accepts the detail if it equals
 * the main params or any additional set.
 */
using Assets.Scripts.Game.Configs;
using LitJson;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class CraftDetailsByCraftParamsTemplateData : CraftDetailsTemplateData
    {
        [JsonInclude] private string dataType = "CraftDetailsByCraftParamsTemplateData";
        private const string descriptionToken = "QUEST_CRAFTDETAILS_BYCRAFTPARAMS_DESCRIPTION";

        public int param1;
        public int param2;
        public int param3;

        public CraftDetailsByCraftParamsTemplateData()
        {
        }

        public void Generate(DetailsByCraftParamsGeneratorParams t)
        {
            param1 = t.param1;
            param2 = t.param2;
            param3 = t.param3;
            detailType = t.type;
            count = t.count;
            tier = t.tier;
        }

        public override bool Check(OneCustomResourceConfig detail)
        {
            if (!CheckKind(detail))
            {
                return false;
            }

            // Whether two triples match is decided by CustomParams.Equals.
            var wanted = new CustomParams {param1 = param1, param2 = param2, param3 = param3};
            if (wanted.Equals(detail.customParams))
            {
                return true;
            }

            // A null additional list just means only the main params were eligible.
            if (detail.additionalCustomParams != null)
            {
                foreach (var item in detail.additionalCustomParams)
                {
                    if (wanted.Equals(item))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override string GetTemplateDataTargetName()
        {
            return GetKindName();
        }

        public override string GetTemplateDataTargetDescription()
        {
            // Slots: {0} kind name, {1} tier, {2}–{4} the three params.
            return string.Format(Locale.Locale.Instance.GetLocale(descriptionToken), GetKindName(), tier, param1, param2, param3);
        }
    }
}
