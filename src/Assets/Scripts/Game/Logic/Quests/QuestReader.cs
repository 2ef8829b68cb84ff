/*
 * Converts between quest entries stored in QuestData and live BaseQuest objects. GetSavedQuest
 * picks a subclass from each entry's stored type and fills it from that entry's serialized string,
 * keeping the stored order. UpdateQuestData works the other way: it clears the stored entries,
 * re-adds every quest and calls Invalidate, so each save replaces the whole stored list.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.UserData.Quest;

namespace Assets.Scripts.Game.Logic.Quests {
    public class QuestReader {
        public QuestReader(QuestData data) {
            this.data = data;
        }

        public List<BaseQuest> GetSavedQuest() {
            var quests = new List<BaseQuest>();

            BaseQuest quest = null;
            // The parameterless constructors are used, so a loaded quest's fields come from its
            // serialized string.
            for(int i = 0; i < data.questsData.Count; i++){
                switch(data.questsData[i].type) {
                    case QuestType.ClickResource:
                        quest = new ClickResourceQuest();
                        quest.Deserialize(data.questsData[i].serialize);
                        break;
                    case QuestType.CraftDetails:
                        quest = new CraftDetailsQuest();
                        quest.Deserialize(data.questsData[i].serialize);
                        break;
                    case QuestType.CraftCar:
                        quest = new CraftCarQuest();
                        quest.Deserialize(data.questsData[i].serialize);
                        break;
                    case QuestType.SimpleRace:
                        quest = new SimpleRaceQuest();
                        quest.Deserialize(data.questsData[i].serialize);
                        break;
                }
                quests.Add(quest);
            }

            return quests;
        }

        public void UpdateQuestData(List<BaseQuest> quests) {
            // Clearing first means any quest missing from the passed list also disappears from
            // storage.
            data.ClearData();
            for(int i = 0; i < quests.Count; i++) {
                data.AddItem(quests[i]);
            }
            data.Invalidate();
        }

        private QuestData data;
    }
}
