/*
 * Adds a list of detail-crafting targets, which can be any of the derived target classes, to the
 * trigger, type, duration and waiting values that BaseTemplate takes.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class CraftDetailsTemplate : BaseTemplate
    {
        public List<CraftDetailsTemplateData> data = new List<CraftDetailsTemplateData>();

        public CraftDetailsTemplate()
        {
        }

        public CraftDetailsTemplate(QuestTrigger trigger, QuestType type, int duration, int waiting)
            : base(trigger, type, duration, waiting)
        {
        }
    }
}
