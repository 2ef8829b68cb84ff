/*
 * Quest to have enough ready-for-sale cars of each kind listed in its CraftCarTemplate. Progress
 * is not stored: IsComplete recounts stock in the inventory and the car craft controller on every
 * call, so a Complete quest goes back to InProgress when stock falls. Finalizing pays the award
 * and takes the listed cars out of stock. Discarding also takes them out, and the discard price
 * charges for each car still missing.
 */
using Assets.Scripts.Game.Logic.Quests.Templates;
using LitJson;

namespace Assets.Scripts.Game.Logic.Quests.Quests
{
    /// <summary>
    /// Craft x models of cars
    /// </summary>
    public class CraftCarQuest : BaseQuest
    {
        /// <summary>
        /// Typed copy of the base template. The parameterless constructor leaves it null, and every
        /// progress and display member reads it.
        /// </summary>
        public CraftCarTemplate carTemplate;

        public CraftCarQuest() {

        }

        public CraftCarQuest(CraftCarTemplate template)
            : base(template)
        {
            carTemplate = template;
        }

        public override void UpdateProgress(object[] param = null)
        {
            // Complete quests are re-evaluated too, so a quest can drop back to InProgress. For
            // example, a goal of 3 cars is complete with 3 in stock and restarts if stock falls to
            // 2.
            if (state != QuestState.InProgress && state != QuestState.Complete)
                return;
            base.UpdateProgress(param);
            if (IsComplete())
            {
                if(state == QuestState.InProgress)
                    GameController.QuestController.CompleteQuest(this);
            }
            else
            {
                if(state == QuestState.Complete)
                    GameController.QuestController.RestartQuest(this);
            }
        }

        public override bool IsComplete()
        {
            // Every entry must be met. The loop never exits early, so each entry's counts are
            // always queried.
            var value = true;
            foreach (var t in carTemplate.data)
            {
                int count = GameController.Inventory.GetReadyForSellCarsCount(t);
                count += GameController.CarCraftController.GetReadyForSellCarsCount(t);

                if (count < t.count)
                    value = false;
            }
            return value;
        }

        public override string Serialize ()
        {
            var writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);

            return writer.ToString();
        }

        public override void Deserialize (string serialized)
        {
            JsonMapper.ToObject(serialized, this);
        }

        public override void OnFinalizeQuest ()
        {
            GameAnalytics.GAHelper.Instance.DesignEvent("ReceivedAnAward", Award.ToString(), "Quest");
            GameController.ResourceController.AddResource(Award);
            GameController.UserData.playerData.Invalidate();
            // For each entry, the number Inventory reports removing is passed on to
            // CarCraftController.RemoveCarsFromInventory.
            foreach (var t in carTemplate.data)
            {
                int removeCount = GameController.Inventory.RemoveCarsFromInventory(t, t.count);
                GameController.CarCraftController.RemoveCarsFromInventory(t, removeCount);
            }
        }

        public override void OnDiscardQuest()
        {
            base.OnDiscardQuest();
            foreach (var t in carTemplate.data)
            {
                int removeCount = GameController.Inventory.RemoveCarsFromInventory(t, t.count);
                GameController.CarCraftController.RemoveCarsFromInventory(t, removeCount);
            }
        }

        /// <summary>
        /// Charges per missing car: needing 5 with 3 in stock at a penalty of 10 per car costs 20.
        /// With 6 in stock, Max clamps the shortfall to 0.
        /// </summary>
        public override int GetCurrentDiscardPrice()
        {
            int sum = 0;
            foreach (var t in carTemplate.data)
            {
                int count = GameController.Inventory.GetReadyForSellCarsCount(t);
                count += GameController.CarCraftController.GetReadyForSellCarsCount(t);

                int remainCars = UnityEngine.Mathf.Max(0, t.count - count);
                int penaltyForCar = t.GetOneCarPenalty();

                sum += UnityEngine.Mathf.CeilToInt(penaltyForCar*remainCars);
            }
            return sum;
        }

        /// <summary>
        /// Only entries that identify a car by ID are listed, each as carID(count;.
        /// </summary>
        public override void PrintDebug ()
        {
            var quest = base.ToString();
            var ids = "IDs: ";
            foreach (CarCraftTemplateData v in carTemplate.data)
            {
                if (v is CarCraftTemplateDataByID) {
                    string carInfo = string.Format("{0}({1};", (v as CarCraftTemplateDataByID).carID, (v as CarCraftTemplateDataByID).count);
                    ids += carInfo;
                }
            }
            UnityEngine.Debug.LogFormat("{0}\n{1}", quest, ids);
        }

        public override int GetTemplateDataCount()
        {
            return carTemplate.data.Count;
        }
        public override int GetTemplateDataMaxAmount(int index)
        {
            return carTemplate.data[index].count;
        }
        public override int GetTemplateDataCurrentAmount(int index)
        {
            // A waiting quest shows 0 instead of the current stock.
            if (state == QuestState.Waiting ) return 0;
            int count = GameController.Inventory.GetReadyForSellCarsCount(carTemplate.data[index]);
            count += GameController.CarCraftController.GetReadyForSellCarsCount(carTemplate.data[index]);
            return count;
        }
        public override string GetTemplateDataTargetName(int index)
        {
            return carTemplate.data[index].GetTemplateDataTargetName();
        }
        public override string GetTemplateDataTargetHeader(int index) {

            return GameController.ConfigManager.QuestGeneratorConfig.cars.targetHeaderLocaleKey;

        }
        public override string GetTemplateDataTargetDescription(int index)
        {
            return carTemplate.data[index].GetTemplateDataTargetDescription();
        }

        public override string GetQuestDescription() {
            return carTemplate.description;
        }

        public override string GetQuestPlace() {
            return "Uruguai-city";
        }

        public override string GetTemplateDataSpriteForTarget(int index)
        {
            return carTemplate.data[index].GetIcon();
        }
    }

}
