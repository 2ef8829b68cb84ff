/*
 * Prompt asking the player to rate the app. Opening it, rating and choosing later each send an
 * analytics design event. Both buttons hand over to the rate controller and close the window, and
 * the back button counts as later.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows
{
    public class RateQuestionWindow : BaseWindow
    {
        public override void CreateWindow()
        {
            GAHelper.Instance.DesignEvent("RateApp", "Show");
        }

        public void RateButtonListener()
        {
            GAHelper.Instance.DesignEvent("RateApp", "Rate");
            GameController.RateController.RateApp();
            Close();
        }

        public void CancelButtonListener()
        {
            GAHelper.Instance.DesignEvent("RateApp", "Later");
            GameController.RateController.CancelRateApp();
            Close();
        }

        public override void BackButtonProcesseor()
        {
            CancelButtonListener();
        }
    }
}
