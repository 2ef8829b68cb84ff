/*
 * Configures races: boost definitions with per-race-type modifiers, general race-type settings,
 * win-rate bands, and race queue entries that build race quests through RaceQuestGenerator.
 * GeneralOneRaceParams supplies the random enemy distance, correction and change-interval draws.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Quests;
using Assets.Scripts.Game.UserResources;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.Configs
{
    public class OneBoostConfig
    {
        public BoostType type;
        public string headerKey;
        public UseResource price;
        public string iconName;
        public List<BoostModifier> modifiers;
    }

    public class BoostModifier
    {
        public RaceType raceType;
        public int incrementer;
        public float multiplier = 1f;
    }

    public class RaceGeneralParams
    {
        public List<RaceTypeParams> raceTypeParams;
        public List<OneBoostConfig> boosts;

        public RaceTypeParams GetGeneralParamsByType(RaceType type)
        {
            return raceTypeParams.FirstOrDefault(p => p.type == type);
        }

        /// <summary>
        /// Looks up the boost and its modifier for the race type with First, so a missing boost or
        /// modifier throws. The value is scaled, offset and then floored: 100 with multiplier 1.5
        /// and incrementer 10 gives 160, and 7 with multiplier 0.5 gives 3.
        /// </summary>
        public int GetModifiedBoostValue(int value, BoostType boostType, RaceType raceType)
        {
            var boost = boosts.First(b => b.type == boostType);
            var modifier = boost.modifiers.First(m => m.raceType == raceType);
            
            value = Mathf.FloorToInt(value * modifier.multiplier + modifier.incrementer);
            return value;
        }

        public OneBoostConfig GetBoostByType(BoostType type)
        {
            return boosts.FirstOrDefault(item => item.type == type);
        }
    }

    public class RaceTypeParams
    {

        public RaceType type;

        public string nameLocaleKey;
        public float winStatePersentage = 0.3f;
    }

    public class WinRateCoeff
    {
        public List<OneWinRateCoeff> coeffs;
        
        /// <summary>
        /// Returns the first band, in list order, that contains winRate. A negative bound leaves
        /// that side open, min is inclusive and max is exclusive. With bands [-1, 0.3) and [0.3,
        /// -1], a rate of 0.3 falls in the second band. Returns null when no band matches.
        /// </summary>
        public OneWinRateCoeff GetCoeff(float winRate)
        {
            foreach (var p in coeffs)
            {
                bool con1 = (p.winRateMin >= 0)? winRate >= p.winRateMin : true,
                     con2 = (p.winRateMax >= 0) ? winRate < p.winRateMax : true;

                if (con1 && con2)
                    return p;
            }

            return null;
        }
    }

    public class OneWinRateCoeff
    {
        /// <summary>
        /// A value of -1 on either bound leaves that side unbounded in GetCoeff.
        /// </summary>
        public float winRateMin = -1;
        public float winRateMax = -1;
        public int minTimePenalty = -100;
        public int maxTimePenalty = 100;
    }

    public class OneRaceTypeParams: QuestParamBlocker
    {
        public List<OneRacePlace> places;
        public List<OneRaceReward> rewards;
        public WinRateCoeff winRateCoeffs;
        public UseResource price;
        public GeneralOneRaceParams raceParams;
    }
    
    public class RaceQuestQueueParams : BaseQueueParams
    {
        public int penalty;
        public List<int> targetCarID;
        public RaceType type;
        public RaceDificultly difficultly;
        public int raceTime = 30;
        public List<OneRacePlace> places;
        public List<OneRaceReward> rewards;
        public UseResource price;
        public GeneralOneRaceParams raceParams;
        
        /// <summary>
        /// Follows the same pattern as the other queue entries: the generator's result decides
        /// whether BaseQueueParams.Generate(type) queues this ID.
        /// </summary>
        protected override bool Generate()
        {
            var racesGenerator = new RaceQuestGenerator();
            var questFactory = GameController.QuestController.tmpFactory;
            
            return racesGenerator.GenerateQuest(
                GameController.QuestController, 
                questFactory,
                this);
        }
    }
    
    public class PlaceInterval
    {
        public int minPlace = 1;
        public int maxPlace = 1;
    }
    
    public class OneRaceTtxPlace : PlaceInterval
    {
        public float minValue;
        public float maxValue;
    }

    public class OneRacePlace
    {
        public CarCraftTTXType ttx;
        public List<OneRaceTtxPlace> places;
        public float coeff = 1;
    }
    
    public class GeneralOneRaceParams
    {
        public int minEnemyDistance = 200;
        public int maxEnemyDistance = 3000;
        public float timeCorrectionPropability = 0.5f;
        public int minCorrection = -200; //meters
        public int maxCorrection = 200; //meters
        public float changeIntervalMin = 0.01f;
        public float changeIntervalMax = 0.02f;

        /// <summary>
        /// Integer Random.Range excludes the max, so the defaults give 200 to 2999.
        /// </summary>
        public int GetEnemyDistance()
        {
            return UnityEngine.Random.Range(minEnemyDistance, maxEnemyDistance);
        }

        /// <summary>
        /// With the defaults this gives -200 to 199 meters.
        /// </summary>
        public int GetCorrection()
        {
            return UnityEngine.Random.Range(minCorrection, maxCorrection);
        }

        /// <summary>
        /// The float draw includes both ends, so the defaults give 0.01 to 0.02.
        /// </summary>
        public float GetChangeInterval()
        {
            return UnityEngine.Random.Range(changeIntervalMin, changeIntervalMax);
        }
    }
    
    public class OneRaceReward : PlaceInterval
    {
        public UseResource reward;
    }

}
