/*
 * Carries out the action tied to a quest's template type and returns a bool. Craft quests open the
 * car-craft window or start a view path movement, and a race quest shows a message when no car is
 * available. It returns true for resource-click and craft quests and for a race quest with no car,
 * and false otherwise.
 */
namespace Assets.Scripts.Game.Components
{
    using Assets.Scripts.Game.CameraController;
    using Assets.Scripts.Game.Logic;
    using Assets.Scripts.Game.Logic.Quests;
    using Assets.Scripts.Game.Logic.Quests.Quests;
    using Assets.Scripts.UI.WindowManager;
    using Assets.Scripts.UI.Windows;
    public class WorkshopButton
    {
        public bool ApplyAction(BaseQuest quest)
        {
            switch (quest.template.type)
            {
                // Nothing to do, but the method still returns true.
                case QuestType.ClickResource:
                    {
                        return true;
                    }
                case QuestType.CraftCar:
                    {
                        WindowManager.Open(WindowId.CarCraft);
                        GameController.ViewPathController.StartMovement(ViewPathType.ToCrafting2);
                        return true;
                    }
                case QuestType.CraftDetails:
                    {
                        CraftDetailsQuest craftDetailsQuest = (CraftDetailsQuest)quest;
                        if (craftDetailsQuest != null)
                        {
                            if (craftDetailsQuest.detailTemplate.data.Count == 1)
                            {
                            }
                            else
                            {
                                int bestChoose = 0;
                                int bestCount = GameController.Inventory.GetCountDetails(craftDetailsQuest.detailTemplate.data[bestChoose]);
                                for (int i = 1; i < craftDetailsQuest.detailTemplate.data.Count; i++)
                                {
                                    int count = GameController.Inventory.GetCountDetails(craftDetailsQuest.detailTemplate.data[i]);
                                    if (count < bestCount)
                                    {
                                        bestCount = count;
                                        bestChoose = i;
                                    }
                                }
                            }
                            // Whatever the detail counts are, a CraftDetails quest ends by
                            // starting the ToCrafting1 path.
                            GameController.ViewPathController.StartMovement(ViewPathType.ToCrafting1);
                        }
                        return true;
                    }
                case QuestType.SimpleRace:
                    {
                        // TryGetCar decides the result: with a car the method shows nothing and
                        // returns false; without one it shows the "No available car" message box
                        // and returns true.
                        bool hasCar = (quest as SimpleRaceQuest).TryGetCar();
                        if (!hasCar)
                        {
                            WindowManager.Open(WindowId.MessageBox, new MessageBoxWindowData() { bodyKey = "No available car" }, true, false);
                            return true;
                        }
                        return false;
                    }
                default:
                    // Any other quest type is left alone and gets false.
                    return false;
            }
        }
    }
}
