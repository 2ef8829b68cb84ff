/*
 * Chooses a price action from the binding type in the IAP drop config. The binding is read once at
 * construction.
 */
using Assets.Scripts.Game.Configs;
using System;
using System.Linq;
using Assets.Scripts.Game.Configs.WindowManager;

namespace Assets.Scripts.Game.Logic.Bank
{
    public class BindingController
    {
        private BindingType currentBinding;

        private IAPConfig config;

        public BindingController()
        {
            this.config = GameController.ConfigManager.IAPConfig;
            this.currentBinding = config.Drops.defaultBinding;
        }

        public ActionType GetAction()
        {
            switch (currentBinding)
            {
                case BindingType.Calendar:
                    
                    // Uses the UTC weekday, so the day changes at UTC midnight rather than local
                    // midnight.
                    DayOfWeek currentDay = DateTime.UtcNow.DayOfWeek;
                    if (config.Drops.dropDays.Contains(currentDay))
                    {
                        return ActionType.DropPrices;
                    }
                  
                    break;
                // These bindings, and Calendar days not listed in dropDays, reach the return after
                // the switch.
                case BindingType.LifeTime:
                    break;
                case BindingType.TansactionTime:
                    break;
                default:
                    break;
            }

            return ActionType.DropPrices;
        }
    }
}
