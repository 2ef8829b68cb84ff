/*
 * Decides when to ask the player to rate the app and records the answer in the user's rate data.
 * ShowRate opens the question only if the app was never rated, if any earlier refusal's cooldown
 * and grade level have been passed, and if the configured thresholds for open cars, finished
 * simple races and grade upgrades are all met. RateApp and CancelRateApp update and invalidate the
 * rate data, and RateApp also opens the store link.
 */
namespace Assets.Scripts.Game
{
    using Assets.Scripts.Game.Logic;
    using Assets.Scripts.Game.Logic.Quests;
    using Assets.Scripts.UI.WindowManager;
    using UnityEngine;

    public class RateController
    {
        public RateController()
        {
            
        }

        public void ShowRate()
        {
            if (GameController.UserData.rateData.isRateApp)
            {
                return;
            }

            if (GameController.UserData.rateData.notFirstRate)
            {
                if (GameController.CurrentUnixTime < GameController.UserData.rateData.nextRateTime)
                {
                    return;
                }

                // After a refusal, a strictly higher grade level is needed: refused at level 3
                // means no prompt until level 4.
                if (GameController.UserData.rateData.discardRateGarageLevel >= GameController.UserData.locationData.gradeLevel)
                {
                    return;
                }
            }

            if (!this.CheckCars())
            {
                Debug.Log("not enough cars from rate");
                return;
            }

            if (!this.CheckContracts())
            {
                Debug.Log("not enough contracts from rate");
                return;
            }

            if (!this.CheckGrades())
            {
                Debug.Log("not enough grades from rate");
                return;
            }

            WindowManager.Open(WindowId.RateQuestion);
        }

        private bool CheckCars()
        {
            return GameController.UserData.collections.OpenCarCount() >= GameController.ConfigManager.RateConfig.openCars;
        }

        private bool CheckContracts()
        {
            return GameController.UserData.questData.userStory.GetTotalCompleteCount(QuestType.SimpleRace) 
                >= GameController.ConfigManager.RateConfig.contractCounts;
        }

        /// <summary>
        /// Subtracts the affector count from the summed levels, e.g. levels totalling 12 over 5
        /// affectors give 7, which is compared with gradeCounts.
        /// </summary>
        private bool CheckGrades()
        {
            var countAffectores = GameController.GradeController.GetCountAffectors();
            var allAffectorLevels = GameController.GradeController.GetAllAffectorLevels();
            return (allAffectorLevels - countAffectores) >= GameController.ConfigManager.RateConfig.gradeCounts;
        }

        public void RateApp()
        {
            GameController.UserData.rateData.isRateApp = true;
            GameController.UserData.rateData.Invalidate();
            Application.OpenURL(GameController.ConfigManager.SocialConfig.GetUniversalAppLink());
        }

        /// <summary>
        /// Adds the configured interval to the current Unix time; with an interval of 86400 the
        /// prompt cannot reappear for that many seconds, and it also waits for a higher grade
        /// level.
        /// </summary>
        public void CancelRateApp()
        {
            GameController.UserData.rateData.nextRateTime = GameController.CurrentUnixTime + GameController.ConfigManager.RateConfig.interval;
            GameController.UserData.rateData.discardRateGarageLevel = GameController.UserData.locationData.gradeLevel;
            GameController.UserData.rateData.notFirstRate = true;
            GameController.UserData.rateData.Invalidate();
        }
    }
}
