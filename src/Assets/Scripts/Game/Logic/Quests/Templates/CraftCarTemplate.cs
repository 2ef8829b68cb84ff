/*
 * Car-craft quest template holding a list of car targets, each of which decides which crafted cars
 * count and how they are shown.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class CraftCarTemplate : BaseTemplate
    {
        public List<CarCraftTemplateData> data = new List<CarCraftTemplateData>();

        public CraftCarTemplate()
        {
        }

        public CraftCarTemplate(QuestTrigger trigger, QuestType type, int duration, int waiting)
            : base(trigger, type, duration, waiting)
        {
        }
    }
}
