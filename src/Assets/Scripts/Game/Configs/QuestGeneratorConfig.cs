/*
 * Builds quests from configuration. QuestTreeConfig maps location levels to trees of TreeElem
 * nodes. Each node draws a QuestId from a QuestPool, and the matching queue-params entry (details,
 * clicks, cars or races) generates it through BaseQueueParams.Generate(type). That method gates
 * generation on a user story and, when a quest is held back or fails, parks the entry's ID in the
 * player's per-type queue. A successful tree generation is recorded as a current quest carrying
 * the node, root, location grade and tree version, while the remaining classes are parameter
 * containers whose helpers make the random draws used while building quests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.Logic.UserData;
using Assets.Scripts.Game.UserData.Quest;
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.Game.Configs
{
    /// <summary>
    /// Holds the per-type parameter blocks for details, cars and clicks, plus the quest tree, icon
    /// table and race parameters; GetTargetIcon is the only lookup it defines itself.
    /// </summary>
    public class QuestGeneratorConfig : BaseConfig
    {
        public List<TimeTrigger> timeTriggerQuests;

        public CheatTrigger cheatTrigger;

        public BaseQuestTypeParams<int, DetailsQuestParams> details;

        public BaseQuestTypeParams<int, CarsQuestParams> cars;

        public BaseQuestTypeParams<ClickIntervalParam, ClickQuestParams> clicks;
        public bool canSkipPenaltyForVideo;
        public bool canModifyAwardForvideo;
        public List<QuestRewardModifyer> videoModifyers;

        public float clickPerSecond;

        public List<int> maxQuestsPerGarage;

        public QuestTreeConfig tree;
        public List<QuestTargetIcons> targetIcons;
        public RaceGeneralParams raceGeneralParams;

        /// <summary>
        /// Returns the icon name of the first entry matching both type and tier. When nothing
        /// matches it returns an empty string, so callers get a string rather than null.
        /// </summary>
        public string GetTargetIcon(QuestTargetIconType type, int tier)
        {
            var icon = targetIcons.FirstOrDefault(t => t.type == type && t.tier == tier);
            if (icon == null)
            {
                return string.Empty;
            }

            return icon.icon;
        }
    }

    /// <summary>
    /// Queue-param lists per quest type, each keyed by ID, plus the location trees and quest pools
    /// that TreeElem.TryToGenerate resolves against.
    /// </summary>
    public class QuestTreeConfig
    {
        public List<DetailsQuestQueueParams> details;

        public List<ClicksQuestQueueParams> clicks;

        public List<CarsQuestQueueParams> cars;

        public List<RaceQuestQueueParams> races;

        public List<LocationTree> locationTrees;

        public List<QuestPool> questPools;

        /// <summary>
        /// Finds the tree for the player's current location grade level, then the root whose ID
        /// equals rootId. Returns null with a logged error when no tree exists for that level, and
        /// null without logging when the tree has no such root.
        /// </summary>
        public TreeElem GetTreeRootForCurrentLocation(int rootId)
        {
            var currentLocation = GameController.UserData.locationData.gradeLevel;
            var locationTree = locationTrees.FirstOrDefault(t => t.locationLevel == currentLocation);
            if (locationTree == null)
            {
                Debug.LogError("No quest tree for location level = " + currentLocation);
                return null;
            }

            return locationTree.tree.FirstOrDefault(root => root.ID == rootId);
        }

        public TreeElem GetFreeTreeRoot()
        {
            return null;
        }

        /// <summary>
        /// Uses the same location lookup as GetTreeRootForCurrentLocation but returns the whole
        /// root list for the current grade level, or null with a logged error.
        /// </summary>
        public List<TreeElem> GetTreesForCurrentLocation()
        {
            var currentLocation = GameController.UserData.locationData.gradeLevel;
            var locationTree = locationTrees.FirstOrDefault(t => t.locationLevel == currentLocation);
            if (locationTree == null)
            {
                Debug.LogError("No quest tree for location level = " + currentLocation);
                return null;
            }

            return locationTree.tree;
        }

        /// <summary>
        /// Null comes back either when no pool has that Id, which is logged here, or when the pool
        /// itself finds every quest already current.
        /// </summary>
        public QuestId GetRandomQuestFromPool(int poolId)
        {
            var pool = questPools.FirstOrDefault(p => p.Id == poolId);
            if (pool == null)
            {
                Debug.LogError("No pool " + poolId );
                return null;
            }
            return pool.GetRandomQuest();
        }

        /// <summary>
        /// Generates the entry with ID nextId from the list matching key, using the controller and
        /// factory passed in. Unlike TreeElem.TryToGenerate, this calls the generator directly, so
        /// it skips the user-story check and the queue bookkeeping of
        /// BaseQueueParams.Generate(type). Returns false with an error log when no entry has that
        /// ID; otherwise it returns the generator's result.
        /// </summary>
        public bool Generate(QuestController questController, QuestFactory questFactory, int nextId, QuestType key)
        {
            switch (key)
            {
                case QuestType.CraftDetails:
                    var detailsElem = details.FirstOrDefault(q => q.ID == nextId);
                    if (detailsElem == null)
                    {
                        Debug.LogErrorFormat("Cannot generate craftDetails {0}, summon jsmith", nextId);
                        return false;
                    }
                    var detailGenerator = new DetailsQuestGenerator();
                    return detailGenerator.GenerateQuest(questController, questFactory, detailsElem);

                case QuestType.CraftCar:
                    var carsElem = cars.FirstOrDefault(q => q.ID == nextId);
                    if (carsElem == null)
                    {
                        Debug.LogErrorFormat("Cannot generate CraftCar {0}, summon jsmith", nextId);
                        return false;
                    }
                    var carsGenerator = new CarsQuestGenerator();
                    return carsGenerator.GenerateQuest(questController, questFactory, carsElem);

                case QuestType.ClickResource:
                    var clicksElem = clicks.FirstOrDefault(q => q.ID == nextId);
                    if (clicksElem == null)
                    {
                        Debug.LogErrorFormat("Cannot generate ClickResource {0}, summon jsmith", nextId);
                        return false;
                    }
                    
                    var clicksGenerator = new ClickQuestGenerator();
                    return clicksGenerator.GenerateQuest(questController, questFactory, clicksElem);

                case QuestType.SimpleRace:
                    var racesElem = races.FirstOrDefault(q => q.ID == nextId);
                    if (racesElem == null)
                    {
                        Debug.LogErrorFormat("Cannot generate SimpleRace {0}, summon jsmith", nextId);
                        return false;
                    }
                    
                    var racesGenerator = new RaceQuestGenerator();
                    return racesGenerator.GenerateQuest(questController, questFactory, racesElem);
            }
            // Reached for any QuestType value without a case above, so a new quest type needs both
            // a case here and a matching list.
            throw new ArgumentOutOfRangeException("key", key, null);
        }
    }

    /// <summary>
    /// One quest tree per location level; if several entries share a level, FirstOrDefault reaches
    /// only the first.
    /// </summary>
    public class LocationTree
    {
        public int locationLevel;
        public List<TreeElem> tree;
    }

    /// <summary>
    /// Node of a quest tree. ID is stored as treeNodeId on the generated quest and RootId as its
    /// root. FailTree, CompleteTree and IgnoreTree are child nodes tagged with order values -1, 0
    /// and 1.
    /// </summary>
    public class TreeElem
    {
        [UniqueField]
        public int ID;

        public int QuestPoolId;

        [QuestTreeElemOrder(order = -1)]
        public TreeElem FailTree;

        [QuestTreeElemOrder(order = 0)]
        public TreeElem CompleteTree;

        [QuestTreeElemOrder(order = 1)]
        public TreeElem IgnoreTree;

        public int RootId;

        /// <summary>
        /// Draws a quest from this node's pool and generates it through the matching entry's
        /// Generate(type), which applies the user-story gate. Only when that returns true is the
        /// quest added to the player's current quests and questData invalidated; a false result
        /// records nothing here.
        /// </summary>
        public void TryToGenerate(QuestTreeConfig config)
        {
            // Null when the pool is missing or every quest in it is already current.
            var quest = config.GetRandomQuestFromPool(QuestPoolId);
            if (quest == null)
            {
                Debug.LogErrorFormat("Cannot generate quest for QuestPoolId {0}", QuestPoolId);
                return;
            }

            try
            {
                var result = false;
                // Types without a case leave result false, so nothing is recorded for them.
                switch (quest.type)
                {
                    case QuestType.CraftDetails:
                        // First throws when no entry has the pool's quest Id; the catch below logs
                        // this rather than letting it escape.
                        result = config.details.First(q => q.ID == quest.Id).Generate(QuestType.CraftDetails);
                        break;

                    case QuestType.ClickResource:
                        result = config.clicks.First(q => q.ID == quest.Id).Generate(QuestType.ClickResource);
                        break;

                    case QuestType.CraftCar:
                        result = config.cars.First(q => q.ID == quest.Id).Generate(QuestType.CraftCar);
                        break;

                    case QuestType.SimpleRace:
                        result = config.races.First(q => q.ID == quest.Id).Generate(QuestType.SimpleRace);
                        break;
                }

                if (result)
                {
                    // The record ties the quest to this node, its root, the location grade at
                    // creation time and the current tree version constant.
                    GameController.UserData.questData.AddCurrentQuest(
                        new CurrentQuestData{
                            questId = quest.Id,
                            QuestType = quest.type,
                            treeNodeId = ID,
                            locactionGrade = GameController.UserData.locationData.gradeLevel,
                            RootId = RootId,
                            treeVersion = Constants.Quests.CurrentTreeVersion
                        });
                    GameController.UserData.questData.Invalidate();
                }
            }
            catch (Exception e)
            {
                // Every exception raised in the try lands here, not only a failed First lookup,
                // and the exception itself is logged on the next line.
                Debug.LogErrorFormat("Cannot find {0} id for {1}", quest.Id, quest.type);
                Debug.LogError(e);
            }
        }
    }

    /// <summary>
    /// Per-type parameter tables. Every list here holds QuestParamBlocker subclasses, so each entry
    /// carries a userStoryID and can be tested with Check; the exception is uniqueParams, whose T2
    /// is unconstrained. T1 is the reward key type, int or ClickIntervalParam in
    /// QuestGeneratorConfig.
    /// </summary>
    public class BaseQuestTypeParams<T1, T2>
    {
        /// <summary>
        /// Множитель проигрыша при просрочке
        /// </summary>
        public List<WaitingsContainer> waitings;

        /// <summary>
        ///  Время в рабочее выполнение квеста 
        /// </summary>
        public List<QuestTimersContainter> timers;

        /// <summary>
        /// Блокировать квест или нет
        /// </summary>
        public List<QuestBlockPropabilitiesContainter> blockers;

        public List<QuestTimeCoeffContainter> coefficients;

        public List<MoneyConfig<T1>> rewards;

        public List<MoneyConfig<T1>> penalties;

        public List<TargetsCountContainer> targetsCount;

        public List<T2> uniqueParams;

        public List<DescriptionContainer> descriptionPool;

        public string targetHeaderLocaleKey;
    }

    /// <summary>
    /// Base for a queued quest entry of one type, identified by ID within its own list.
    /// </summary>
    public class BaseQueueParams
    {
        [UniqueField]
        public int ID;

        public string descriptionLocale;

        public string targetHeaderLocaleKey;

        public int waiting = -1;

        public int timer = -1;
        public bool canSkipPenaltyForVideo;
        public bool canModifyAwardForvideo;
        public List<QuestRewardModifyer> videoModifyers;

        /// <summary>
        /// A value of 0 or more gates generation on that user story; the default of -1 skips the
        /// check.
        /// </summary>
        [UserStory]
        public int userStoryID = -1;

        /// <summary>
        /// Overridden by each quest-type subclass to run its generator, where true means the quest
        /// was created. This base version always returns false, so a plain BaseQueueParams entry is
        /// only ever queued.
        /// </summary>
        protected virtual bool Generate()
        {
            return false;
        }

        /// <summary>
        /// Returns true only when the user-story check, if any, passes and the subclass generator
        /// succeeds. In every other case the entry's ID is added once to questData.queue[type] and
        /// questData is invalidated. Example: with userStoryID 4 and a failing story check, the ID
        /// is queued and false is returned without calling the generator. With userStoryID -1,
        /// control goes straight to the generator.
        /// </summary>
        public bool Generate(QuestType type)
        {
            var needGenerate = true;
            var needRemove = false;
            if (userStoryID >= 0)
            {
                needGenerate = GameController.ConfigManager.UserStoriesConfig.Check(userStoryID, type);
                // This value is provisional; the generator's result overwrites it below whenever
                // needGenerate is true.
                needRemove = needGenerate;

                // The per-type list is created on first use, and the Contains test below keeps an
                // ID from being queued twice.
                if (!GameController.UserData.questData.queue.ContainsKey(type))
                {
                    GameController.UserData.questData.queue[type] = new List<int>();
                }
                
                if (!needGenerate && !GameController.UserData.questData.queue[type].Contains(ID))
                {
                    GameController.UserData.questData.queue[type].Add(ID);
                    GameController.UserData.questData.Invalidate();
                }
            }

            if (needGenerate)
            {
                needRemove = Generate();

                if (!GameController.UserData.questData.queue.ContainsKey(type))
                {
                    GameController.UserData.questData.queue[type] = new List<int>();                  
                }
                
                if (!needRemove && !GameController.UserData.questData.queue[type].Contains(ID))
                {
                    GameController.UserData.questData.queue[type].Add(ID);
                    GameController.UserData.questData.Invalidate();
                }
            }

            return needRemove;
        }
    }

    /// <summary>
    /// Click entry: its override builds the quest through ClickQuestGenerator with
    /// GameController.QuestController and that controller's tmpFactory, unlike
    /// QuestTreeConfig.Generate, which takes both as arguments.
    /// </summary>
    public class ClicksQuestQueueParams : BaseQueueParams
    {
        public MoneyConfig<ClickIntervalParam> rewards;

        public MoneyConfig<ClickIntervalParam> penalties;

        public ClicksGeneratorParams target;

        protected override bool Generate()
        {
            var clicksGenerator = new ClickQuestGenerator();
            var questFactory = GameController.QuestController.tmpFactory;
            
            return clicksGenerator.GenerateQuest(
                GameController.QuestController, 
                questFactory,
                this);
        }
    }

    /// <summary>
    /// Details entry: targets can be given by ID, by TTX ranges or by craft params, and generation
    /// goes through DetailsQuestGenerator with the controller's tmpFactory.
    /// </summary>
    public class DetailsQuestQueueParams : BaseQueueParams
    {
        public UseResource rewardsPerEssense;

        public UseResource penaltiesPerEssense;

        public List<DetailsByIDGeneratorParams> targetsByID;
        public List<DetailsByTTXGeneratorParams> targetsByTTX;
        public List<DetailsByCraftParamsGeneratorParams> targetsByCraftParams;

        protected override bool Generate()
        {
            var detailGenerator = new DetailsQuestGenerator();
            var questFactory = GameController.QuestController.tmpFactory;
            
            return detailGenerator.GenerateQuest(
                GameController.QuestController, 
                questFactory,
                this);
        }
    }

    /// <summary>
    /// Car entry: targets can be given by ID, by TTX ranges or as any car, and generation goes
    /// through CarsQuestGenerator with the controller's tmpFactory.
    /// </summary>
    public class CarsQuestQueueParams : BaseQueueParams
    {
        public UseResource rewardsPerEssense;

        public UseResource penaltiesPerEssense;

        public List<CarsByIDGeneratorParams> targetsByID;
        public List<CarsByTTXGeneratorParams> targetsByTTX;
        public List<CarsAnyGeneratorParams> targetsAny;

        protected override bool Generate()
        {
            var detailGenerator = new CarsQuestGenerator();
            var questFactory = GameController.QuestController.tmpFactory;
            
            return detailGenerator.GenerateQuest(
                GameController.QuestController, 
                questFactory,
                this);
        }
    }
    
    /// <summary>
    /// count and tier start at 1 here and in the other target classes unless the config sets them.
    /// </summary>
    public class DetailsByIDGeneratorParams
    {
        public int ID;
        public CustomResourceType type;
        public int count = 1;
        public int tier = 1;
    }

    public class DetailsByTTXGeneratorParams
    {
        public List<OneTTX> ttxs;
        public CustomResourceType type;
        public int count = 1;
        public int tier = 1;
    }

    public class DetailsByCraftParamsGeneratorParams
    {
        public int param1;
        public int param2;
        public int param3;
        public CustomResourceType type;
        public int count = 1;
        public int tier = 1;
    }

    public class ClicksGeneratorParams
    {
        public bool withUnits;
        public int count = 1;
    }

    public class OneTTX
    {
        public int min;
        public int max;
        public DetailTTXType type;
    }
    
    public class CarsAnyGeneratorParams
    {
        public int count = 1;
        public int tier = 1;
    }

    public class CarsByIDGeneratorParams
    {
        public int ID;
        public int count = 1;
        public int tier = 1;
    }

    public class CarsByTTXGeneratorParams
    {
        public List<OneCarTTX> ttxs;
        public CustomResourceType type;
        public int count = 1;
        public int tier = 1;
    }

    public class OneCarTTX
    {
        public int min;
        public int max;
        public CarCraftTTXType type;
    }

    public class DescriptionContainer : QuestParamBlocker
    {
        public List<string> descriptionLocaleKeys;

        /// <summary>
        /// Picks a uniformly random key, because integer Random.Range excludes its upper bound and
        /// so gives indices 0 to Count-1. An empty list makes Range return 0, and the indexing then
        /// throws.
        /// </summary>
        public string GetRandomDescription()
        {
            return descriptionLocaleKeys[UnityEngine.Random.Range(0, descriptionLocaleKeys.Count)];
        }
    }

    /// <summary>
    /// Описывает вермя пенальти для проигравшего игрока
    /// </summary>
    public class WaitingsContainer : QuestParamBlocker
    {
        public int min = 1;
        public int max = 1;

        /// <summary>
        /// Integer Random.Range excludes its max, hence max + 1. With min 2 and max 4 this yields
        /// 2, 3 or 4, and the defaults always yield 1.
        /// </summary>
        public int GetValue()
        {
            return UnityEngine.Random.Range(min, max + 1);
        }
    }

    public class TargetsCountContainer : QuestParamBlocker
    {
        public int min = 1;
        public int max = 1;

        /// <summary>
        /// Uses the same inclusive integer draw, so min 1 and max 3 give 1, 2 or 3.
        /// </summary>
        public int GetTargetsCount()
        {
            return UnityEngine.Random.Range(min, max + 1);
        }
    }

    public class MoneyConfig<T> : QuestParamBlocker
    {
        public List<T> awardPerEssense;
        public float awardCoeff = 1f;
    }

    public class ClickIntervalParam
    {
        /// <summary>
        /// Нижняя граница интервала
        /// </summary>
        public int minCount;

        /// <summary>
        /// Верхняя граница интервала
        /// </summary>
        public int maxCount;

        /// <summary>
        /// Значение ресурсов, которое нужно выдать за интервал
        /// </summary>
        public UseResource value;
    }

    /// <summary>
    /// Описывает время выполнения квеста в зависимости  от локации, на которой его выполняют
    /// </summary>
    public class QuestTimersContainter : QuestParamBlocker
    {
        public List<int> timers;

        /// <summary>
        /// Picks uniformly from timers; the list needs at least one entry, because an empty list
        /// throws on the index.
        /// </summary>
        public int GetTimeByType()
        {
            return timers[UnityEngine.Random.Range(0, timers.Count)];
        }
    }

    public class QuestBlockPropabilitiesContainter : QuestParamBlocker
    {
        public float propability;

        public float needUpgradePropability;

        /// <summary>
        /// Float Random.Range includes both ends, so this is true when the roll is at least
        /// propability. A value of 0.3 gives true on about 70% of rolls, 0 always gives true, and 1
        /// gives true only on a roll of exactly 1.
        /// </summary>
        public bool GetBlockedState()
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) >= propability;
        }

        /// <summary>
        /// Makes the same roll against needUpgradePropability instead.
        /// </summary>
        public bool GetUpgradedBlockedState()
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) >= needUpgradePropability;
        }
    }

    /// <summary>
    /// Описывает уменьшения или увеличение награды или штрафа за квест, при условии что игрок может изменить точку отсчета для выполнения квеста
    /// Например, чинит машину не за 15 минут, а за 10
    /// </summary>
    public class QuestTimeCoeffContainter : QuestParamBlocker
    {
        public float min;
        public float max;

        /// <summary>
        /// The float draw includes both min and max, so min 0.8 and max 1.2 give any coefficient in
        /// [0.8, 1.2].
        /// </summary>
        public float GetTimeCoeff()
        {
            return UnityEngine.Random.Range(min, max);
        }
    }

    public class ClickQuestParams : QuestParamBlocker
    {
        public float withUnitsPropability;

        /// <summary>
        /// True when a roll in [0, 1] reaches withUnitsPropability, so 0.25 yields true about 75%
        /// of the time.
        /// </summary>
        public bool IsWithUnits()
        {
            return UnityEngine.Random.Range(0.0f, 1.0f) >= withUnitsPropability;
        }
    }

    public class DetailsQuestParams : QuestParamBlocker
    {
        public int byCraftParamsWeight;
        public int byIDWeight;
        public int byParamsWeight;

        //with notation byParams target content
        public List<float> nonRangePropabilities;

        public int minTTXCount = 3;
        public int maxTTXCount = 3;

        public float ttxCoeff = 0.2f;

        /// <summary>
        /// Makes a weighted choice among three template kinds, comparing a roll from 0 to totalSum
        /// - 1 against running sums. Weights 2, 3 and 5 give totalSum 10: rolls 0-1 pick by craft
        /// params, 2-4 by ID and 5-9 by params. When all weights are zero the roll is 0 and the
        /// by-params template is returned.
        /// </summary>
        public CraftDetailsTemplateData GenerateTemplateData()
        {
            var totalSum = byCraftParamsWeight + byIDWeight + byParamsWeight;
            var rnd = UnityEngine.Random.Range(0, totalSum);

            var index = byCraftParamsWeight;
            if (rnd < index)
            {
                return new CraftDetailsByCraftParamsTemplateData();
            }
            
            index += byIDWeight;
            if (rnd < index)
            {
                return new CraftDetailsByIdTemplateData();
            }
            
            return new CraftDetailsByParamsTemplateData();
        }
    }

    public class CarsQuestParams : QuestParamBlocker
    {
        public int byIDWeight;
        public int byParamsWeight;

        //with notation byParams target content
        public List<float> nonRangePropabilities;

        public int minTTXCount = 5;
        public int maxTTXCount = 5;

        public float ttxCoeff = 0.2f;

        /// <summary>
        /// Makes a two-way weighted choice. Weights 1 and 3 give rolls 0-3, where 0 picks by ID and
        /// 1-3 pick by params; zero weights fall through to by params.
        /// </summary>
        public CarCraftTemplateData GenerateTemplateData()
        {
            var totalSum = byIDWeight + byParamsWeight;
            var rnd = UnityEngine.Random.Range(0, totalSum);

            var index = byIDWeight;
            if (rnd < index)
            {
                return new CarCraftTemplateDataByID();
            }

            return new CarCraftTemplateDataByParams();
        }
    }
    

    /// <summary>
    /// Base for config entries gated by a user story. Unlike BaseQueueParams, userStoryID defaults
    /// to 0 here, and Check passes it on with no sign test.
    /// </summary>
    public class QuestParamBlocker
    {
        [UserStory]
        public int userStoryID;

        public bool Check(QuestType questType)
        {
            return GameController.ConfigManager.UserStoriesConfig.Check(userStoryID, questType);
        }
    }

    public class QuestTargetIcons
    {
        public QuestTargetIconType type;

        [TierAttribute]
        public int tier;

        public string icon;
    }
    
    public class QuestPool
    {
        [UniqueField]
        public int Id;

        public List<QuestId> questPool;

        /// <summary>
        /// Tries a uniformly random index first. If that quest is already current, it scans from
        /// the start and returns the first one that is not, so the fallback favours earlier
        /// entries. Returns null when every quest in the pool is current, and an empty pool throws
        /// because Range(0, 0) returns 0.
        /// </summary>
        public QuestId GetRandomQuest()
        {
            var length = questPool.Count;
            //some pseudorandom function
            var r = UnityEngine.Random.Range(0, length);

            if (GameController.UserData.questData.IsCurrentQuest(questPool[r].Id, questPool[r].type))
            {
                for (var i = 0; i < questPool.Count; i++)
                {
                    if (!GameController.UserData.questData.IsCurrentQuest(questPool[i].Id, questPool[i].type))
                    {
                        return questPool[i];
                    }
                }

                Debug.Log("All quest from pool " + Id + " are generated");
                return null;
            }

            return questPool[r];
        }
    }

    /// <summary>
    /// Identifies a quest by its type and the ID of its entry in that type's queue-params list,
    /// which is how TryToGenerate resolves it.
    /// </summary>
    public class QuestId
    {
        public int Id;
        public QuestType type;
    }
}
