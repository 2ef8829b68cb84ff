/*
 * Persists quest progress: serialized quest state, the quests currently offered, per-type queues
 * and completed ids, and counters used by quest blockers. FromJson fills missing parts with empty
 * defaults, pads the story counters and registers their getters with QuestController. It then
 * clears the queue when the saved tree version is older than the current constant. NeedSave
 * combines this object's flag with the story data's flag, and MarkAsSaved clears both. The methods
 * that add or clear quests do not call Invalidate themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using LitJson;
using Assets.Scripts.Game.Logic.Quests.Quests;

namespace Assets.Scripts.Game.UserData.Quest
{
    public class QuestData : IUserData
    {
        [JsonIgnore]
        private bool isDataChanged;
        public List<OneQuestData> questsData = new List<OneQuestData>();
        public List<CurrentQuestData> currentQuests = new List<CurrentQuestData>();

        public QuestUserStoryData userStory;

        public Dictionary<QuestType, List<int>> queue;
        public Dictionary<QuestType, List<int>> completedQuests;

        /// <summary>
        /// Tree version the queue was built for; an older saved value triggers a queue reset on
        /// load.
        /// </summary>
        public int currentTreeVersion;


        public QuestData()
        {
        }

        #region IUserData

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject<QuestData>(data, this);

            if (userStory == null)
                userStory = new QuestUserStoryData();

            // Init runs on every load, including for a newly created story, so its counter lists
            // hold at least four entries afterwards.
            userStory.Init();

            if (queue == null)
                queue = new Dictionary<QuestType, List<int>>();

            if (completedQuests == null)
                completedQuests = new Dictionary<QuestType, List<int>>();

            // Example: a saved version of 2 with a current constant of 3 sets the version to 3,
            // empties the queue and marks the data for saving; completed quests are kept.
            if (currentTreeVersion < Constants.Quests.CurrentTreeVersion)
            {
                currentTreeVersion = Constants.Quests.CurrentTreeVersion;
                queue.Clear();
                Invalidate();
            }
        }

        public bool NeedSave()
        {
            // userStory is set by FromJson, so this relies on FromJson having run first.
            return isDataChanged || userStory.isDataChanged;
        }

        public void MarkAsSaved()
        {
            isDataChanged = false;
            userStory.isDataChanged = false;
        }

        public void Invalidate()
        {
            isDataChanged = true;
        }

        #endregion

        /// <summary>
        /// Clears only the serialized quest list; the queue, completed ids and current quests are
        /// untouched.
        /// </summary>
        public void ClearData()
        {
            questsData.Clear();
        }

        public void ClearAllData()
        {
            queue.Clear();
            completedQuests.Clear();
        }

        /// <summary>
        /// Stores the quest's type alongside its own serialized string; the list grows on every
        /// call, with no check for an existing entry of the same quest.
        /// </summary>
        public void AddItem(BaseQuest quest)
        {
            OneQuestData item = new OneQuestData();
            item.type = quest.Type;
            item.serialize = quest.Serialize();

            questsData.Add(item);
        }

        public void AddCurrentQuest(CurrentQuestData data)
        {
            if (currentQuests == null)
                currentQuests = new List<CurrentQuestData>();

            currentQuests.Add(data);
        }

        public bool IsCurrentQuest(int id, QuestType type)
        {
            for (int i = 0; i < currentQuests.Count; i++)
            {
                if (currentQuests[i].GetCurrentQuestData(id, type) != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A type with no completed list is treated as having nothing completed.
        /// </summary>
        public bool WasComplete(QuestType type, int id)
        {
            if (!completedQuests.ContainsKey(type))
                return false;

            return completedQuests[type].Contains(id);
        }
    }

    public class CurrentQuestData
    {
        public int locactionGrade;
        public int treeNodeId;
        public int questId;
       
        public QuestType QuestType;
        public int RootId;

        public int treeVersion;

        public CurrentQuestData GetCurrentQuestData(int id, QuestType type)
        {
            if (questId == id && QuestType == type)
                return this;

            return null;
        }
    }

    public class OneQuestData
    {
        public QuestType type;
        public string serialize;
    }

    /// <summary>
    /// Per-type counters indexed by the integer value of QuestType, plus race totals keyed by race
    /// type; none of its methods set isDataChanged.
    /// </summary>
    public class QuestUserStoryData
    {
        const int QuestTypesCount = 4;

        [JsonIgnore]
        public bool isDataChanged;

        //сколько выпало квестов данного типа
        public List<int> generatedCount = new List<int>();

        //сколько закрыто квестов
        public List<int> completeCount = new List<int>();

        //сколько завершено квестов, считая blockers
        public List<int> completeBlockersCount = new List<int>();

        //за все время сколько гонок пройдено по типам
        public Dictionary<RaceType, int> generatedRaceCount = new Dictionary<RaceType, int>();

        //за все время призовых мест по типам
        public Dictionary<RaceType, int> placesRaceSum = new Dictionary<RaceType, int>();

        public void Init()
        {
            // Pads each list with zeros up to four entries: a list with 2 entries gets 2 zeros,
            // while a longer list is left as it is because the loop count is negative.
            int missingCount = QuestTypesCount - generatedCount.Count;

            for (int i = 0; i < missingCount; i++)
                generatedCount.Add(0);

            missingCount = QuestTypesCount - completeCount.Count;

            for (int i = 0; i < missingCount; i++)
                completeCount.Add(0);

            missingCount = QuestTypesCount - completeBlockersCount.Count;

            for (int i = 0; i < missingCount; i++)
                completeBlockersCount.Add(0);

            // The key checks stop repeated Init calls from adding a duplicate key; the getter
            // registered first stays in place.
            if(!QuestController.blockerFloatFunctors.ContainsKey(QuestController.BlockerType.generateCompleteRatio))
                QuestController.blockerFloatFunctors.Add(QuestController.BlockerType.generateCompleteRatio, GetGenerateCompleteRatio);

            if (!QuestController.blockerIntFunctors.ContainsKey(QuestController.BlockerType.blockersCompleteCount))
                QuestController.blockerIntFunctors.Add(QuestController.BlockerType.blockersCompleteCount, GetBlockersCompleteCount);

            if (!QuestController.blockerIntFunctors.ContainsKey(QuestController.BlockerType.totalCompleteCount))
                QuestController.blockerIntFunctors.Add(QuestController.BlockerType.totalCompleteCount, GetTotalCompleteCount);
        }

        public float GetGenerateCompleteRatio(QuestType questType)
        {
            var gc = generatedCount[(int)questType];
            var cc = completeCount[(int)questType];

            float value = 1;

            // No generated quests gives a ratio of 1; otherwise 6 completed out of 8 generated
            // gives 0.75.
            if (gc > 0)
             value = cc / (float) gc;

            return value;
        }

        public int GetBlockersCompleteCount(QuestType questType)
        {
            return completeBlockersCount[(int) questType];
        }

        /// <summary>
        /// The type argument is unused: the result is the completed count summed over every type.
        /// </summary>
        public int GetTotalCompleteCount(QuestType questType)
        {
            return completeCount.Sum();
        }

        public void AddWinRace(RaceType type, bool isWin)
        {
            if (!generatedRaceCount.ContainsKey(type))
                generatedRaceCount.Add(type, 0);

            if (!placesRaceSum.ContainsKey(type))
                placesRaceSum.Add(type, 0);

            // Every call counts a race; only wins add to placesRaceSum, so the two values give a
            // win ratio.
            generatedRaceCount[type]++;
            if (isWin)
                placesRaceSum[type]++;


        }

        public float GetMiddleByType(RaceType type)
        {
            if (!generatedRaceCount.ContainsKey(type))
                return 0;

            if (!generatedRaceCount.ContainsKey(type))
                return 0;

            // Wins over races: 3 wins in 4 races gives 0.75, and a type that was never recorded
            // returns 0.
            return (float)placesRaceSum[type] / (float)generatedRaceCount[type];
        }
    }
}
