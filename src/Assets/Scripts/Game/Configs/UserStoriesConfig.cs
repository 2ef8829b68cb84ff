/*
 * Decides whether a user story applies for a quest type by checking all its thresholds against the
 * quest controller's blockers, and gives story weights by ID. UserStoriesConfig finds the story in
 * its list and hands off to OneUserStory.Check. That method passes each threshold field to
 * GameController.QuestController.CheckBlocker with a BlockerType or a GradeLockType key. Most
 * thresholds default to -1 and garageLevel defaults to 1. What those values mean when compared is
 * decided inside CheckBlocker.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.Game.Logic.Quests.QuestController;

namespace Assets.Scripts.Game.Configs
{
    public class UserStoriesConfig
    {
        public List<OneUserStory> stories;

        /// <summary>
        /// Returns false when no story has this id; otherwise returns the story's own check.
        /// </summary>
        public bool Check(int id, QuestType questType)
        {
            OneUserStory userStory = stories.FirstOrDefault(s => s.ID == id);
            return userStory == null ? false : userStory.Check(questType);
        }

        /// <summary>
        /// Precondition: a story with this id must be in stories, because the lookup result is read
        /// directly.
        /// </summary>
        public int GetWeight(int id)
        {
            OneUserStory userStory = stories.FirstOrDefault(s => s.ID == id);
            return userStory.weight;
        }
    }

    public class OneUserStory
    {
        [UniqueField]
        public int ID;
        public string name = "undefined story";

        public int weight;

        public int garageLevel = 1;

        public float generateCompleteRatio = -1f;

        public int totalCompleteCount = -1;

        public int blockersCompleteCount = -1;

        public int unitsCount = -1;

        public float unitsPerfomansePerSec = -1f;

        public int sessionsCount = -1;

        public int lifetime = -1;

        public int storageCapacity = -1;

        public int shopCapacity = -1;

        public int bodyCapacity = -1;

        public int wheelsCapacity = -1;

        public int engineCapacity = -1;

        public float bodyTimeModifier = -1f;

        public float wheelsTimeModifier = -1f;

        public float engineTimeModifier = -1f;

        public int playerDetailsCount = -1;

        /// <summary>
        /// Uses &amp;= rather than &amp;&amp;, so all seventeen CheckBlocker calls run even after
        /// one fails. The result is true only if every call returns true.
        /// </summary>
        public bool Check(QuestType questType)
        {
            bool result = true;

            // The first eight checks use BlockerType keys for progress and session stats.
            result &= GameController.QuestController.CheckBlocker(BlockerType.garageLevel, garageLevel, questType);
            result &= GameController.QuestController.CheckBlocker(BlockerType.generateCompleteRatio, generateCompleteRatio, questType);
            result &= GameController.QuestController.CheckBlocker(BlockerType.blockersCompleteCount, blockersCompleteCount, questType);
            result &= GameController.QuestController.CheckBlocker(BlockerType.unitsCount, unitsCount, questType);
            result &= GameController.QuestController.CheckBlocker(BlockerType.unitsPerfomansePerSec, unitsPerfomansePerSec, questType);
            result &= GameController.QuestController.CheckBlocker(BlockerType.totalCompleteCount, totalCompleteCount, questType);
            result &= GameController.QuestController.CheckBlocker(BlockerType.sessionsCount, sessionsCount, questType);
            result &= GameController.QuestController.CheckBlocker(BlockerType.lifetime, lifetime, questType);
            // The last nine use GradeLockType keys. Capacity and time modifier fields map to the
            // matching place keys (body, chassis for wheels, engine), and playerDetailsCount maps
            // to PlayerDetailsGrade.
            result &= GameController.QuestController.CheckBlocker(GradeLockType.InventorySize, storageCapacity, questType);
            result &= GameController.QuestController.CheckBlocker(GradeLockType.CarShopSize, shopCapacity, questType);
            result &= GameController.QuestController.CheckBlocker(GradeLockType.PlaceBodySize, bodyCapacity, questType);
            result &= GameController.QuestController.CheckBlocker(GradeLockType.PlaceChassisSize, wheelsCapacity, questType);
            result &= GameController.QuestController.CheckBlocker(GradeLockType.PlaceEngineSize, engineCapacity, questType);
            result &= GameController.QuestController.CheckBlocker(GradeLockType.PlaceBodyTime, bodyTimeModifier, questType);
            result &= GameController.QuestController.CheckBlocker(GradeLockType.PlaceChassisTime, wheelsTimeModifier, questType);
            result &= GameController.QuestController.CheckBlocker(GradeLockType.PlaceEngineTime, engineTimeModifier, questType);
            result &= GameController.QuestController.CheckBlocker(GradeLockType.PlayerDetailsGrade, playerDetailsCount, questType);

            return result;
        }
    }
}
