/*
 * Decides when to show the daily bonus window and grants its contents. The constructor tries right
 * away, or, while a tutorial runs, waits for a null tutorial step. After that null step it may
 * first show a bundle-loading dialog, and it tries whether that dialog completes or is cancelled.
 * ApplyBonus is called after the window is shown, since it uses the bonus and next time stored by
 * ShowBonusWindow.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.IAP;
using Assets.Scripts.UI.WindowManager;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.WindowData;

namespace Assets.Scripts.Game.Logic
{
    public class DailyBonusController
    {
        private readonly DailyBonusData data;
        private readonly DailyBonusConfig config;

        private OneDailyBonus bonus;
        private int nextTime;

        public DailyBonusController()
        {
            data = GameController.UserData.dailybonusData;
            config = GameController.ConfigManager.DailyBonusConfig;
            if (GameController.TutorialController.isTutorStarted)
            {
                GameController.TutorialController.OnNewStep += GetBonusAfterTutor;
            }
            else
            {
                TryGetBonus();
            }
        }

        /// <summary>
        /// A null step is treated as the tutorial's end; the handler unsubscribes so the check runs
        /// only once.
        /// </summary>
        private void GetBonusAfterTutor(OneTutorialStep step, int id)
        {
            if (step == null)
            {
                GameController.TutorialController.OnNewStep -= GetBonusAfterTutor;
                if (GameController.utils.IsNeeedLoadingAssets())
                {
                    GameController.utils.ShowLoadingBundleDialog(OnCompleteLoadingBundles, OnCancelLoadingBundles);
                }
                else
                {
                    TryGetBonus();
                }
            }
        }

        private void OnCompleteLoadingBundles()
        {
            TryGetBonus();
        }

        private void OnCancelLoadingBundles()
        {
            TryGetBonus();
        }

        /// <summary>
        /// With a period of 86400 and LastBonusTime 1000: at time 50000 the current bonus is shown,
        /// and at 90000 progress is reset and then shown. At time 500, before LastBonusTime,
        /// nothing is shown.
        /// </summary>
        public void TryGetBonus()
        {
            if (CheckTime())
            {
                ShowBonusWindow();
            }
            else if (GameController.CurrentUnixTime >= data.LastBonusTime + config.bonusPeriod)
            {
                ResetBonusProgress();
                ShowBonusWindow();
            }
        }

        private bool CheckTime()
        {
            return data.LastBonusTime <= GameController.CurrentUnixTime &&
                   GameController.CurrentUnixTime <= data.LastBonusTime + config.bonusPeriod;
        }

        private void ShowBonusWindow()
        {
            // An index past the end of the list starts progress over.
            if (data.CurrentBonusIndex >= config.bonuses.Count)
            {
                ResetBonusProgress();
            }
            // Matched by each bonus's index field, not its list position. When no bonus matches,
            // an error is logged and no window opens.
            bonus = config.bonuses.FirstOrDefault(b => b.index == data.CurrentBonusIndex);
            if (bonus == null)
            {
                UnityEngine.Debug.LogError("No bunus with index " + data.CurrentBonusIndex);
                return;
            }
            // Stored now and passed to IncrementBonus when the bonus is applied.
            nextTime = GameController.CurrentUnixTime + config.bonusPeriod;
            WindowManager.Open(WindowId.DailyBonus, new DailyBonusWindowData()
            {
                Day = data.CurrentBonusIndex + 1,
                Content = this.bonus
            });
        }

        /// <summary>
        /// ApplyContent always returns true, so the result is currently always true.
        /// </summary>
        public bool ApplyBonus()
        {
            bool res = ApplyContent(bonus.content);
            data.IncrementBonus(nextTime);
            data.Invalidate();
            return res;
        }

        private void ResetBonusProgress()
        {
            data.ResetBonus();
            data.Invalidate();
        }

        private bool ApplyContent(List<PackContent> content)
        {
            PaymentHelper.Instance.ApplyPack(content);
            return true;
        }
    }
}
