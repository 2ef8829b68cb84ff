/*
 * Tracks how many free uses each activity has left in the player's saved data. On construction and
 * on every user-data reload, it rebinds to the current data and config. The first time, it seeds
 * the data with one entry per configured activity. IsFree and UseForFree then read and decrement
 * that counter, and they pass whether the tutorial is running into the lookup.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserData;

namespace Assets.Scripts.Game.Logic
{
    public class FreeActivitiesController
    {
        private FreeActivitiesData data;
        private List<OneFreeActivityConfig> config;
        
        public FreeActivitiesController()
        {
            LoadDataController();
            // Data is fetched again on reload so that the cached reference follows the reloaded
            // user data.
            GameController.UserData.OnReloadUserData += UserDataOnOnReloadUserData;
        }

        private void UserDataOnOnReloadUserData()
        {
           LoadDataController();
        }

        private void LoadDataController()
        {
            data = GameController.UserData.freeActivityData;
            config = GameController.ConfigManager.FreeActivitiesConfig.FreeActivities;

            // Without config nothing is seeded and IsInit stays false, so seeding is tried again
            // on the next load.
            if (config == null)
            {
                return;
            }

            if (!data.IsInit)
            {
                //add all activities to data when no data. First starting the game
                for (var i = 0; i < config.Count; i++)
                {
                    data.AddData(config[i]);
                }

                data.IsInit = true;
                data.Invalidate();
            }
        }

        public bool IsFree(FreeActivityType type, int id = -1)
        {
            var isTutorial = GameController.TutorialController.isTutorStarted;
            OneFreeActivityData activityData = data.GetActivityData(type, id, isTutorial);
            
            // An activity is free while its counter is above zero, and a missing entry means it is
            // not free.
            if (activityData != null)
                return activityData.count > 0;

            return false;
        }

        public void UseForFree(FreeActivityType type, int id = -1)
        {
            //decrement counter
            var isTutorial = GameController.TutorialController.isTutorStarted;
            data.DecrementCount(type, id, isTutorial);
            data.Invalidate();
        }
    }
}
