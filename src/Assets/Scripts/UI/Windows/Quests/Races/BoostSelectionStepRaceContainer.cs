/*
 * Lets the player pick boosters before a race starts and charges for them together with the race
 * entry. FillData rebuilds one booster element per configured boost and clears the selection; each
 * element's clicks add or remove its boost type and ask the open details window to refresh with
 * the deployed flag raised. The target button shows the price of selected boosts the player does
 * not already own, and pressing it checks the combined cost, applies the boosters, prepares the
 * target car and reloads the details window.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Configs;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.Game.Logic.Quests.Quests;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows.Quests.Races;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.Quests.Races
{
    internal class BoostSelectionStepRaceContainer : BaseRaceContainer
    {
        [SerializeField]
        private Transform root;

        [SerializeField]
        private OneBoosterComponent boosterPrefab;
        
        [SerializeField]
        private string buttonToken;

        private SimpleRaceQuest quest;

        /// <summary>
        /// Boost types picked for this race; cleared on every FillData.
        /// </summary>
        private List<BoostType> selectedBoosts = new List<BoostType>();

        public override void FillData(SimpleRaceQuest quest)
        {
            // Old booster elements are removed first so a refill does not duplicate them.
            utils.ClearChildren(root);

            this.quest = quest;

            List<OneBoostConfig> boosts = Game.Logic.GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams.boosts;
            foreach (OneBoostConfig boost in boosts)
            {
                OneBoosterComponent boosterGO = Instantiate(boosterPrefab);
                boosterGO.transform.SetParent(root);
                OneBoosterComponent obc = boosterGO.GetComponent<OneBoosterComponent>();
                obc.Init(boost, OnBoostClickCallback);
            }
             
            selectedBoosts.Clear();            
        }

        private void OnBoostClickCallback(bool isSelectClick, BoostType type)
        {
            // A false flag, which OneBoosterComponent sends from its unselect button, adds the
            // type; true removes one matching entry.
            if (!isSelectClick)
            {
                selectedBoosts.Add(type);
            }
            else
            {
                selectedBoosts.Remove(type);
            }

            QuestDetailsWindows qdw = WindowManager.WindowManager.Instance.GetOpenWindow() as QuestDetailsWindows;
            if (qdw != null)
            {
                // The flag is raised only around this call, so a RaceQuestContainer resolving its
                // child meanwhile picks the deployed-step child for an in-progress quest; it is
                // cleared again right after.
                quest.wasCarDeployed = true;
                qdw.ChangeState(quest.state);
                quest.wasCarDeployed = false;
            }
        }

        public override QuestButtonType GetButtonType(int num)
        {
            return QuestButtonType.Green;
        }

        /// <summary>
        /// Example: two selected boosts priced 10 and 5, neither owned, give a count of 15, and
        /// owned boosts add nothing. The type comes from the last charged boost, and with nothing
        /// charged the resource stays as newly constructed.
        /// </summary>
        public UseResource GetCurrentPrice()
        {
            UseResource resource = new UseResource();
            List<OneBoostConfig> boosts = Game.Logic.GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams.boosts;

            foreach (OneBoostConfig boost in boosts)
            {
                if (!selectedBoosts.Contains(boost.type))
                {
                    continue;
                }

                if (!UserData.inventoryData.IsHaveBoost(boost.type))
                {
                    resource.count += boost.price.count;
                    resource.type = boost.price.type;
                }
            }

            return resource;
        }

        public override void InitTargetButton(QuestButton targetButton, int num)
        {
            targetButton.Init(buttonToken, GetCurrentPrice(), 0, false);
        }

        public override bool OnProgress(WorkshopButton workshopButton, int num)
        {
            // Copies the race entry price and adds only the boost count, so the total is checked
            // in the entry price's resource type.
            UseResource price = new UseResource(quest.raceTemplate.price);
            price.count += GetCurrentPrice().count;
            if (!Game.Logic.GameController.ResourceController.CanUseResource(price))
            {
                // When the total is unaffordable nothing is applied and the mini bank opens for
                // that price.
                utils.ShowMiniBank(price, "StartRace");
                return false;
            }

            quest.wasCarDeployed = true;
            quest.ApplyBoosters(selectedBoosts);

            //generate target car
            quest.TryGetCar();
            
            QuestDetailsWindows qdw = WindowManager.WindowManager.Instance.GetOpenWindow() as QuestDetailsWindows;
            if (qdw != null)
            {
                qdw.LoadInfo(quest, string.Empty);
            }
            quest.wasCarDeployed = false;

            qdw.InitQuestAims();

            // Always false, so the parent panel stays open after this step.
            return false;
        }
    }
}
