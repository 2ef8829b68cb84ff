/*
 * Describes a detail-crafting quest target given by kind plus inclusive ranges on detail stats
 * (TTX). Generate copies ranges, type, count and tier from generator params. Check needs the base
 * kind test to pass and then each listed stat to be present in the detail's stat dictionary and
 * within its range. An empty range list leaves kind alone to decide, and the description appends
 * one line per range.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using LitJson;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class CraftDetailsByParamsTemplateData : CraftDetailsTemplateData
    {
        [JsonInclude] private string dataType = "CraftDetailsByParamsTemplateData";
        private const string descriptionToken = "QUEST_CRAFTDETAILS_BYPARAMS_DESCRIPTION";

        public List<OneTTX> ttxs = new List<OneTTX>();

        public CraftDetailsByParamsTemplateData()
        {
        }

        public void Generate(DetailsByTTXGeneratorParams t)
        {
            // Copying the list keeps later changes to the params out of this target; null becomes
            // an empty list.
            ttxs = t.ttxs != null ? new List<OneTTX>(t.ttxs) : new List<OneTTX>();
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

            var list = detail.GetTTXList();
            foreach (var ttx in ttxs)
            {
                float value;
                // A stat the detail lacks fails the whole check, whatever its range.
                if (!list.TryGetValue(ttx.type, out value))
                {
                    return false;
                }

                // Inclusive bounds: with min 10 and max 20, both 10 and 20 pass and 20.5 fails.
                if (value < ttx.min || value > ttx.max)
                {
                    return false;
                }
            }

            return true;
        }

        public override string GetTemplateDataTargetName()
        {
            return GetKindName();
        }

        public override string GetTemplateDataTargetDescription()
        {
            // {0} receives the kind name and {1} the tier; each range then follows on its own
            // line, using the enum name when no locale entry exists.
            var text = string.Format(Locale.Locale.Instance.GetLocale(descriptionToken), GetKindName(), tier);
            foreach (var ttx in ttxs)
            {
                var locale = GameController.ConfigManager.InventoryConfig.GetTTxLocale(ttx.type);
                var name = locale != null ? Locale.Locale.Instance.GetLocale(locale.localeKey) : ttx.type.ToString();
                text += string.Format("\n{0}: {1}-{2}", name, ttx.min, ttx.max);
            }
            return text;
        }
    }
}
