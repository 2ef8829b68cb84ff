/*
 * Settings for rewards tied to watching video: per-quest-kind switches with modifier lists, a
 * craft-time skip, and a coin reward.
 */
using Assets.Scripts.Game.UserResources;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Configs
{
    public class VideoRewardConfig
    {
        // Different rewards for quests

        [ConfigHeader(Header = "Reward for quests")]
        public bool RewardForQuestCraftDetails = false;
        public bool RewardForQuestCraftCars = false;
        public bool RewardForQuestClick = false;

        /// <summary>
        /// Modifier lists paired with the three quest switches above, one list per quest kind.
        /// </summary>
        public List<QuestRewardModifyer> modifyersForQuestCraftDetails;
        public List<QuestRewardModifyer> modifyersForQuestCraftCars;
        public List<QuestRewardModifyer> modifyersForQuestClick;

        // Skip video

        [ConfigHeader(Header = "Skip CraftTime")]
        public bool SkipAllCraftTime = false;
        public int AmountOfSkipTime; // Конфиг для скипа времени

        [ConfigHeader(Header = "Coin for video")]
        public UseResource coinForVideo; // Конфиг для монет за видео
    }

    public class QuestRewardModifyer
    {
        public int incrementer;
        /// <summary>
        /// Defaults to 1, the neutral factor for multiplication.
        /// </summary>
        public float multiplier = 1;
    }
}
