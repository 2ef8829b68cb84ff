/*
 * Template for quests that count resource clicks. The target description is a localized phrase
 * chosen by IncludeUnitResource: one key when unit resources count toward the target, another when
 * they don't.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class ClickResourceTemplate : BaseTemplate
    {
        public bool IncludeUnitResource;
        public int count;
      
        public ClickResourceTemplate()
        {
        }

        public ClickResourceTemplate(QuestTrigger trigger, QuestType type, int duration, int waiting, 
            bool includeUnitResource)
            : base(trigger, type, duration, waiting)
        {
            IncludeUnitResource = includeUnitResource;
        }

        public override string GetTemplateDataTargetName()
        {
            return string.Empty;
        }

        public override string GetTeplateDataTargetDescription()
        {
            if (IncludeUnitResource)
            {
                return Locale.Locale.Instance.GetLocale(GameController.ConfigManager.LocaleKeyWordConfig.with_units);
            }

            return Locale.Locale.Instance.GetLocale(GameController.ConfigManager.LocaleKeyWordConfig.without_units);
        }
    }
}
