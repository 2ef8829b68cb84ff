/*
 * Fills the first race step panel from a race quest's template and its race type's general config:
 * header, reward tiers by place, difficulty, race time, the range required for each car stat, and
 * an optional recommended car. Fixed UI slots are shown for as many entries as the template has
 * and hidden beyond that. Pressing its button hands the quest to the workshop button, whose result
 * decides whether the parent panel closes.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows.Quests.Races
{
    internal class FirstStepRaceContainer : BaseRaceContainer
    {
        /// <summary>
        /// Formatted with the template's difficulty, so difficulty 2 gives the locale token
        /// RACE_DIFFICULTY_2.
        /// </summary>
        [SerializeField] 
        private string difficultltyLocaleTemplate = "RACE_DIFFICULTY_{0}";

        [SerializeField]
        private UILocale header;

        //description
        [SerializeField]
        private UILocale description;

        //rewards places labels and values
        [SerializeField]
        private List<GameObject> placeContainers;
        /// <summary>
        /// placeInfos and placeReward are indexed alongside placeContainers, so each must be at
        /// least as long as it.
        /// </summary>
        [SerializeField] 
        private List<UILocale> placeInfos;
        [SerializeField]
        private List<ResourceDrawer> placeReward;

        //racing time
        [SerializeField]
        private UILocale racingTime;

        //difficultly
        [SerializeField]
        private UILocale difficultlty;

        //places labels and values
        [SerializeField]
        private List<GameObject> ttxContainers;
        /// <summary>
        /// ttxNames and ttxValues are indexed alongside ttxContainers, so each must be at least as
        /// long as it.
        /// </summary>
        [SerializeField] 
        private List<UILocale> ttxNames;
        [SerializeField] 
        private List<UILocale> ttxValues;

        //last places
        [SerializeField] 
        private GameObject lastPlacesContainer;


        //best place
        [SerializeField] 
        private GameObject bestFitPlate;
        [SerializeField] 
        private UILocale bestFitCarName;
        [SerializeField] 
        private Image bestFitCarIcon;
        [SerializeField] 
        private Image bestFitCarTier;

        /// <summary>
        /// Indexed by car tier minus one, so tier 1 uses the first sprite.
        /// </summary>
        [SerializeField] 
        private List<Sprite> tierIcons;

        private SimpleRaceQuest currentQuest;

        public override void FillData(SimpleRaceQuest quest)
        {
            currentQuest = quest;
            RaceTypeParams raceTypeParams = Game.Logic.GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams.GetGeneralParamsByType(quest.raceTemplate.raceType);

            //header
            header.SetNewToken(raceTypeParams.nameLocaleKey);

            //block with rewards
            List<OneRaceReward> rewards = quest.raceTemplate.rewards;
            int maxRewardPlace = 0;
            // Example: with five slots and three rewards, slots 0 to 2 show place ranges and
            // rewards and slots 3 and 4 are hidden.
            for (int i = 0; i < placeContainers.Count; ++i)
            {
                if (i >= rewards.Count)
                {
                    placeContainers[i].SetActive(false);
                    continue;
                }

                placeContainers[i].SetActive(true);
                placeInfos[i].SetParams(rewards[i].minPlace, rewards[i].maxPlace);
                placeReward[i].Draw(rewards[i].reward);

                maxRewardPlace = System.Math.Max(maxRewardPlace, rewards[i].maxPlace);
            }
            // The extra block appears only when the template lists more than three reward tiers.
            lastPlacesContainer.SetActive(rewards.Count > 3);

            //block with race conditions
            difficultlty.SetNewToken(string.Format(difficultltyLocaleTemplate, quest.raceTemplate.difficultly));
            racingTime.SetTimeParams(quest.raceTemplate.raceTime);

            //block with ttx places
            var places = quest.raceTemplate.places;
            for (int i = 0; i < ttxContainers.Count; ++i)
            {
                if (i >= places.Count)
                {
                    ttxContainers[i].gameObject.SetActive(false);
                    continue;
                }

                ttxContainers[i].gameObject.SetActive(true);
                ttxNames[i].SetNewToken(Game.Logic.GameController.ConfigManager.CarCraftConfig.GetCarTTXLocale(places[i].ttx).localeKey);
                
                // Starting from the opposite extremes lets the first entry set both bounds.
                // Example: place ranges 10 to 20 and 15 to 30 give a shown range of 10 to 30.
                float minValue = float.MaxValue;
                float maxValue = float.MinValue;
                for (int j = 0; j < places[i].places.Count; ++j)
                {
                    minValue = Mathf.Min(minValue, places[i].places[j].minValue);
                    maxValue = Mathf.Max(maxValue, places[i].places[j].maxValue);
                }
                ttxValues[i].SetParams(minValue, maxValue);
            }

            //block with instruction about target car
            if (quest.raceTemplate.targetCarID == -1)
            {
                // A target car ID of -1 means the template names no car, so the plate is hidden.
                bestFitPlate.SetActive(false);
            }
            else
            {
                bestFitPlate.SetActive(true);
                OneCar car = Game.Logic.GameController.ConfigManager.CarCraftConfig.GetCarByID(quest.raceTemplate.targetCarID);
                bestFitCarIcon.sprite = IconsManager.GetIcon(car.GetIcon());
                bestFitCarName.SetNewToken(car.GetNameKey());
                bestFitCarTier.sprite = tierIcons[car.tier - 1];
            }
        }

        public override QuestButtonType GetButtonType(int num)
        {
            return QuestButtonType.Blue;
        }

        public override bool OnProgress(WorkshopButton workshopButton, int num)
        {
            // The workshop button's result is returned as is, and RaceQuestContainer closes the
            // panel when it is true.
            return workshopButton.ApplyAction(currentQuest);
        }
    }
}
