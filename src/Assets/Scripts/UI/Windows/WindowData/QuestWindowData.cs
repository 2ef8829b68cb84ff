/*
 * Read-only arguments for a quest window: the dashboard state, the quest, an optional city name
 * and a sound flag. The constructor stores its soundPlayer argument as the PlaySound value. When
 * omitted, that defaults to false and the city name to null.
 */
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.UI.Quest;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows.WindowData {
    public class QuestWindowData : BaseWindowData {
        private readonly DashBoardItemState state;
        private readonly BaseQuest quest;
        private readonly string cityName;
        private readonly bool soundPlayed;

        public DashBoardItemState State {
            get { return state; }
        }

        public BaseQuest Quest {
            get { return quest; }
        }

        public string CityName {
            get {
                return cityName;
            }
        }

        public bool PlaySound {
            get { return soundPlayed; }
        }

        public QuestWindowData(DashBoardItemState state, BaseQuest quest, bool soundPlayer = false, string cityName = null) {
            this.state = state;
            this.quest = quest;
            this.cityName = cityName;

            this.soundPlayed = soundPlayer;
        }
    }
}
