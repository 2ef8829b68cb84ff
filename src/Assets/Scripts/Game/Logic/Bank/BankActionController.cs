/*
 * Starts and checks timed bank price-drop actions, keeping their state in the user's purchase
 * data. It stores end time and duration, calls Invalidate on the data, and raises
 * OnStartDropAction. The checks compare the stored end time with GameController.CurrentUnixTime.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserData;
using System;

namespace Assets.Scripts.Game.Logic.Bank
{
    public class BankActionController
    {
        public event Action<int, int> OnStartDropAction;

        public event Action<int, int, int> OnStartDiscountAction;

        private PurchaseData purchaseData;

        public BankActionController()
        {
            this.purchaseData = GameController.UserData.purchaseData;
        }

        public bool IsActiveAction()
        {
            // True only while the stored end time is still in the future.
            return purchaseData.dropData.endActionTime > GameController.CurrentUnixTime;
        }

        public bool IsCanApplyAction(int interval, ActionType action)
        {
            // True once the interval has fully passed since the last action ended: with an end of
            // 1000 and an interval of 300, it turns true when the current time is past 1300.
            return purchaseData.dropData.endActionTime + interval < GameController.CurrentUnixTime;
        }

        public void StartDiscountAction(int position, int time)
        {
        }

        public void StartDropAction(int time)
        {
            purchaseData.dropData.lastAction = ActionType.DropPrices;
            purchaseData.dropData.endActionTime = GameController.CurrentUnixTime + time;
            purchaseData.dropData.dropDuration = time;
            purchaseData.Invalidate();
            if (OnStartDropAction != null)
                OnStartDropAction(time, GameController.CurrentUnixTime + time);
        }
    }
}
