/*
 * Creates one instance of each of the five power-ups, keyed by type, and drives their per-frame
 * Update from Unity's Update loop.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.UserData;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.PowerUps
{
    public class PowerUpsController:MonoBehaviour
    {
        public Dictionary<PowerUpType, IPowerUp> powerUps;
        /// <summary>
        /// Must run before the first Unity Update and after config and user data are loaded, since
        /// each constructor reads them.
        /// </summary>
        public void Init()
        {
            powerUps = new Dictionary<PowerUpType, IPowerUp>
            {
                {PowerUpType.AutoProduce, new AutoProducePowerUp()},
                {PowerUpType.TapBoost, new TapBoostPowerUp()},
                {PowerUpType.UnitBoost, new UnitBoostPowerUp()},
                {PowerUpType.PressHold, new PressHoldPowerUp()},
                {PowerUpType.OnceOnlyBoost, new OnceOnlyBoostPowerUp()}
            };
        }

        private void Update()
        {
            foreach (var power in powerUps)
            {
                power.Value.Update();
            }
        }


        public IPowerUp GetPowerUpByType(PowerUpType type)
        {
            // The dictionary indexer throws for any type not added in Init.
            return powerUps[type];
        }
    }
}
