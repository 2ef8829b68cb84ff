/*
 * Builds a quest subclass from a template, chosen by the template's type. The template is cast
 * with as, so a template of the wrong class reaches the constructor as null.
 */
using System;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;

namespace Assets.Scripts.Game.Logic.Quests {
    public class QuestFactory {
        public BaseQuest Create(BaseTemplate template) {
            switch (template.type) {
                case QuestType.CraftDetails:
                    return new CraftDetailsQuest(template as CraftDetailsTemplate);
                case QuestType.CraftCar:
                    return new CraftCarQuest(template as CraftCarTemplate);
                case QuestType.ClickResource:
                    return new ClickResourceQuest(template as ClickResourceTemplate);
                case QuestType.SimpleRace:
                    return new SimpleRaceQuest(template as RaceTemplate);
                default:
                    // Any quest type not listed above throws here.
                    throw new NotImplementedException();
            }
        }
    }
}
