/*
 * Counts game events against a list of configured triggers and calls a callback once a trigger has
 * been counted enough times. The constructor records a start time and attaches handlers to
 * whichever game controllers exist. Each event handler maps to one trigger type, and Register
 * counts every trigger of that type through Count. OnUpdate runs from the per-frame update action:
 * it registers a pending StartGame once and checks timer triggers against the seconds elapsed
 * since construction. One cooldown, restarted by any fire, blocks counting for all triggers, and
 * Clear must be called to detach the handlers.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.CameraController;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Tutorial;

namespace Assets.Scripts.Ads
{
    public class TriggerController
    {
        #region Fields

        private readonly List<ForcePointTriggerConfig> triggers;
        private readonly Action<int, ForcePointTriggerType> onFire;
        private readonly int coolDownSeconds;

        /// <summary>
        /// Per-trigger progress, indexed in parallel with triggers and reset to zero each time that
        /// trigger fires.
        /// </summary>
        private readonly int[] counts;
        /// <summary>
        /// Unix seconds at construction, used as the zero point for EndTriggerTimer intervals.
        /// </summary>
        private readonly int startTime;
        /// <summary>
        /// Marks timer triggers already handled so OnUpdate counts each of them at most once.
        /// </summary>
        private readonly bool[] timerFired;
        /// <summary>
        /// -1 means nothing has fired yet, which keeps IsCoolDown false until the first fire.
        /// </summary>
        private int lastFireTime = -1;
        /// <summary>
        /// Set in the constructor when any StartGame trigger exists, then consumed by the first
        /// OnUpdate call, which registers it once.
        /// </summary>
        private bool isStartGamePending;
        private bool isCleared;

        #endregion

        #region Constructors

        public TriggerController(List<ForcePointTriggerConfig> triggers, Action<int, ForcePointTriggerType> onFire)
            : this(triggers, onFire, 0)
        {
        }

        public TriggerController(List<ForcePointTriggerConfig> triggers, Action<int, ForcePointTriggerType> onFire, int coolDownSeconds)
        {
            // A null list becomes empty, so both arrays have length zero and every loop does
            // nothing.
            this.triggers = triggers ?? new List<ForcePointTriggerConfig>();
            this.onFire = onFire;
            this.coolDownSeconds = coolDownSeconds;
            counts = new int[this.triggers.Count];
            timerFired = new bool[this.triggers.Count];
            startTime = GameController.CurrentUnixTime;
            isStartGamePending = HasTrigger(ForcePointTriggerType.StartGame);
            // Handlers attach only to controllers that are non-null at this moment, and a
            // controller assigned later is never hooked.
            Subscribe();
        }

        #endregion

        #region Public

        public void Clear()
        {
            // Repeated Clear calls are ignored, so handlers are removed only once.
            if (isCleared)
                return;
            isCleared = true;
            Unsubscribe();
        }

        #endregion

        #region Subscriptions

        private void Subscribe()
        {
            if (GameController.instance != null)
                GameController.instance.UpdateAction += OnUpdate;
            if (GameController.ViewPathController != null)
                GameController.ViewPathController.OnTransitionEnd += OnCameraMovement;
            if (GameController.ShopCarsController != null)
                GameController.ShopCarsController.OnSellCar += OnSellCar;
            if (GameController.BankController != null)
            {
                GameController.BankController.BuyCoinInBank += OnBuyCoin;
                GameController.BankController.ForceOpenBank += OnOpenBank;
            }
            if (GameController.OfferController != null)
            {
                GameController.OfferController.OnOfferBuy += OnOfferBuy;
                GameController.OfferController.OfferFinish += OnOfferEnd;
            }
            if (GameController.TutorialController != null)
                GameController.TutorialController.OnNewStep += OnTutorialStep;
        }

        /// <summary>
        /// Checks the same controllers as Subscribe; removing a handler that was never added to an
        /// event leaves the event unchanged.
        /// </summary>
        private void Unsubscribe()
        {
            if (GameController.instance != null)
                GameController.instance.UpdateAction -= OnUpdate;
            if (GameController.ViewPathController != null)
                GameController.ViewPathController.OnTransitionEnd -= OnCameraMovement;
            if (GameController.ShopCarsController != null)
                GameController.ShopCarsController.OnSellCar -= OnSellCar;
            if (GameController.BankController != null)
            {
                GameController.BankController.BuyCoinInBank -= OnBuyCoin;
                GameController.BankController.ForceOpenBank -= OnOpenBank;
            }
            if (GameController.OfferController != null)
            {
                GameController.OfferController.OnOfferBuy -= OnOfferBuy;
                GameController.OfferController.OfferFinish -= OnOfferEnd;
            }
            if (GameController.TutorialController != null)
                GameController.TutorialController.OnNewStep -= OnTutorialStep;
        }

        private void OnUpdate()
        {
            if (isStartGamePending)
            {
                isStartGamePending = false;
                Register(ForcePointTriggerType.StartGame);
            }

            // The isCleared check stops the scan if a fire inside Count led to Clear being called.
            for (int i = 0; i < triggers.Count && !isCleared; i++)
            {
                // For example, with timeInterval 30 and a start time of 1000, the condition first
                // holds at time 1030. The flag is set before Count, so later frames skip this
                // trigger.
                if (triggers[i].triggerType == ForcePointTriggerType.EndTriggerTimer && !timerFired[i] &&
                    GameController.CurrentUnixTime - startTime >= triggers[i].timeInterval)
                {
                    timerFired[i] = true;
                    Count(i);
                }
            }
        }

        private void OnCameraMovement(ViewPathType type) { Register(ForcePointTriggerType.CameraMovement); }
        private void OnSellCar() { Register(ForcePointTriggerType.SellCar); }
        private void OnBuyCoin() { Register(ForcePointTriggerType.BuyCoinInShop); }
        private void OnOpenBank() { Register(ForcePointTriggerType.OpenBank); }
        private void OnOfferBuy(int id) { Register(ForcePointTriggerType.OfferBuy); }
        private void OnOfferEnd() { Register(ForcePointTriggerType.OfferEnd); }

        private void OnTutorialStep(OneTutorialStep step, int index)
        {
            // A null step is taken as the end of the tutorial; non-null steps are ignored.
            if (step == null)
                Register(ForcePointTriggerType.EndTutorial);
        }

        #endregion

        #region Counting

        private bool HasTrigger(ForcePointTriggerType type)
        {
            for (int i = 0; i < triggers.Count; i++)
            {
                if (triggers[i].triggerType == type)
                    return true;
            }
            return false;
        }

        private void Register(ForcePointTriggerType type)
        {
            for (int i = 0; i < triggers.Count && !isCleared; i++)
            {
                if (triggers[i].triggerType == type)
                    Count(i);
            }
        }

        /// <summary>
        /// The counter advances only outside the cooldown. With triggerCount 3, the third counted
        /// call resets it to 0, stores the fire time and invokes onFire with the index and type. A
        /// triggerCount of 0 or less is treated as 1, so every counted call fires.
        /// </summary>
        private void Count(int index)
        {
            if (IsCoolDown())
                return;

            counts[index]++;
            if (counts[index] < Math.Max(1, triggers[index].triggerCount))
                return;

            counts[index] = 0;
            lastFireTime = GameController.CurrentUnixTime;
            onFire.SafeInvoke(index, triggers[index].triggerType);
        }

        /// <summary>
        /// With coolDownSeconds 5 and a fire at 100, calls at 104 are blocked and calls at 105
        /// pass. With coolDownSeconds 0, the difference is never below zero, so nothing is blocked.
        /// </summary>
        private bool IsCoolDown()
        {
            return lastFireTime >= 0 && GameController.CurrentUnixTime - lastFireTime < coolDownSeconds;
        }

        #endregion
    }
}
