/*
 * Holds the car crafting configuration read from JSON by LitJson: the car catalogue, grade tables,
 * skip data, per-tier craft times, stat locale keys and per-stat maximums. The grade tables arrive
 * as private lists and only become usable through the public GradeList fields after ConvertAll
 * runs, so ConvertAll has to be called after loading and before any grade lookup. The lookup
 * methods scan the cars list by ID, tier, the hideInCollection flag or a craft parameter triple.
 * GetSortedCarsByTier interleaves a tier's visible cars by body model. The small classes below are
 * the plain records the config is deserialized into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.CarKit;
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;
using Game.Utils;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.Configs.Craft
{
    public class CarCraftConfig : BaseConfig
    {
        public List<OneCar> cars;

        /// <summary>
        /// Raw grade rows from JSON; ConvertAll wraps each of these lists into the matching
        /// JsonIgnore GradeList field.
        /// </summary>
        [JsonInclude] private List<OneParamGradeFloat> _timeGrades;

        [JsonInclude] private List<OneParamGrade> _countGrades;

        [JsonInclude] private List<OneParamGrade> _availableTiersGrades;

        /// <summary>
        /// JSON never fills these three fields, so they stay null until ConvertAll is called.
        /// </summary>
        [JsonIgnore] public GradeList<OneParamGrade> countGrades;

        [JsonIgnore] public GradeList<OneParamGradeFloat> timeGrades;

        [JsonIgnore] public GradeList<OneParamGrade> availableTiersGrades;

        public int baseCount;

        public int baseAvailableTier = 1;

        public float baseTimeModifier;

        public List<OneCarPriceModifier> uniqueCarsModifiers;

        public List<OneCarPriceModifier> carsModifiers;

        public List<List<OneCraftSkip>> skipData;


        public List<CarCraftParams> carCraftParams;

        public List<CarTTXLocale> ttxLocale;

        /// <summary>
        /// Config-wide ceilings for each stat, returned by GetMaxTtx and matched to CarCraftTTXType
        /// by its switch.
        /// </summary>
        public float MaxSpeedValue;
        public float maxAccelerationValue;
        public float maxHandlingValue;
        public float maxDurabilityValue;
        public float maxSwagValue;

        /// <summary>
        /// Builds the wrappers from whatever the raw lists hold at call time, so it must follow
        /// deserialization; calling it again replaces the wrappers with new ones over the same
        /// lists.
        /// </summary>
        public void ConvertAll()
        {
            countGrades = new GradeList<OneParamGrade>(_countGrades);
            timeGrades = new GradeList<OneParamGradeFloat>(_timeGrades);
            availableTiersGrades = new GradeList<OneParamGrade>(_availableTiersGrades);
        }

        public OneCar GetCarByID(int carId)
        {
            // Negative IDs return null without scanning; an unknown non-negative ID also gives
            // null through FirstOrDefault.
            if (carId < 0)
            {
                return null;
            }
            return cars.FirstOrDefault(car => car.ID == carId);
        }

        public OneCar GetRandomCar(int maxTier)
        {
            // Hidden cars are included. Callers need at least one car at or below maxTier, because
            // an empty list gives Random.Range(0, 0) = 0 and that index is then read.
            List<OneCar> availableCars = cars.Where(car => car.tier <= maxTier).ToList();
            return availableCars[Random.Range(0, availableCars.Count)];
        }

        public CarCraftParams GetCarCraftParams(int tierId)
        {
            // Reads the list through the global GameController.ConfigManager.CarCraftConfig, not
            // this instance's field. A missing tier is logged and null is returned, so callers
            // must handle null.
            var craftParams =
                GameController.ConfigManager.CarCraftConfig.carCraftParams.FirstOrDefault(p => p.tier == tierId);
            if (craftParams == null)
            {
                Debug.LogErrorFormat("Cannot find car craft param for {0} tier", tierId);
            }
            return craftParams;
        }

        public CarTTXLocale GetCarTTXLocale(CarCraftTTXType type)
        {
            return ttxLocale.FirstOrDefault(item => item.type == type);
        }

        public List<OneCar> GetCarsByTier(int tier)
        {
            List<OneCar> arr = new List<OneCar>();
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].tier == tier)
                {
                    arr.Add(cars[i]);
                }
            }

            return arr;
        }

        /// <summary>
        /// Same scan as GetCarsByTier, but cars flagged hideInCollection are dropped.
        /// </summary>
        public List<OneCar> GetCarsBuyTierAndCollectionHidden(int tier)
        {
            List<OneCar> arr = new List<OneCar>();
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].tier == tier && !cars[i].hideInCollection)
                {
                    arr.Add(cars[i]);
                }
            }

            return arr;
        }

        /// <summary>
        /// GetCarsByTier keeps hidden cars, but Variant2 drops them, so the result holds only
        /// visible cars of the tier.
        /// </summary>
        public List<OneCar> GetSortedCarsByTier(int tier)
        {
            var cars = GetCarsByTier(tier);
            return Variant2(cars);
        }

        /// <summary>
        /// Counts visible cars across all tiers, skipping those flagged hideInCollection.
        /// </summary>
        public int GetCountCars()
        {
            int count = 0;
            for (int i = 0; i < cars.Count; i++)
            {
                if (cars[i].hideInCollection)
                    continue;

                count += 1;
            }

            return count;
        }

        /// <summary>
        /// Groups visible cars by models.body, then takes one car per group per pass. Example:
        /// bodies A, A, B, C, A become groups A[a1,a2,a3], B[b1], C[c1]. If the groups enumerate as
        /// A, B, C, the passes give a1, b1, c1, then a2, then a3. Group order follows the
        /// dictionary's enumeration order.
        /// </summary>
        private List<OneCar> Variant2(List<OneCar> carsList)
        {
            List<OneCar> sortedCar1 = new List<OneCar>(carsList.Count);
            Dictionary<string, List<OneCar>> sti = new Dictionary<string, List<OneCar>>();
            Dictionary<string, int> totalSti = new Dictionary<string, int>();
            Dictionary<string, int> storedSti = new Dictionary<string, int>();

            int countAllCars = 0;

            for (int i = 0; i < carsList.Count; i++)
            {
                if (carsList[i].hideInCollection)
                    continue;

                if (!sti.ContainsKey(carsList[i].models.body))
                {
                    sti[carsList[i].models.body] = new List<OneCar>();
                    totalSti[carsList[i].models.body] = 0;
                    storedSti[carsList[i].models.body] = 0;
                }

                totalSti[carsList[i].models.body] += 1;
                sti[carsList[i].models.body].Add(carsList[i]);
                countAllCars += 1;
            }

            // Each pass adds at least one car while any group still has cars left. countAllCars
            // equals the number of cars placed in groups, so the loop ends once every group is
            // drained.
            while (sortedCar1.Count != countAllCars)
            {
                foreach (KeyValuePair<string, List<OneCar>> kp in sti)
                {
                    var total = totalSti[kp.Key];
                    var stored = storedSti[kp.Key];

                    if (stored < total)
                    {

                        // stored is the next unread index in that body's group, so cars with the
                        // same body keep their input order.
                        sortedCar1.Add(kp.Value[stored]);
                        storedSti[kp.Key] += 1;
                    }
                }
            }


            return sortedCar1;
        }

        /// <summary>
        /// Output follows the order of ids, taking the first car that matches each ID. IDs with no
        /// car are skipped, and a repeated ID adds that car again.
        /// </summary>
        public List<OneCar> GetCarsByIds(List<int> ids)
        {
            List<OneCar> array = new List<OneCar>();
            for (int i = 0; i < ids.Count; i++)
            {
                for (int j = 0; j < cars.Count; j++)
                {
                    if (cars[j].ID == ids[i])
                    {
                        array.Add(cars[j]);
                        break;
                    }
                }
            }

            return array;
        }

        /// <summary>
        /// A CarCraftTTXType value outside the five handled cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public float GetMaxTtx(CarCraftTTXType type)
        {
            switch (type)
            {
                case CarCraftTTXType.MAX_SPEED:
                    return MaxSpeedValue;
                case CarCraftTTXType.ACCELERATION:
                    return maxAccelerationValue;
                case CarCraftTTXType.HANDLING:
                    return maxHandlingValue;
                case CarCraftTTXType.DURABILITY:
                    return maxDurabilityValue;
                case CarCraftTTXType.SWAG:
                    return maxSwagValue;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Returns the first car in list order with this tier whose craftParams contains the exact
        /// triple, or null. Cars with null craftParams never match.
        /// </summary>
        public OneCar GetCarByCraftParams(int value1, int value2, int value3, int tier)
        {
            foreach (var car in cars)
            {
                if (car.tier != tier)
                    continue;
                if (car.CheckCraftParams(value1, value2, value3))
                {
                    return car;
                }
            }

            return null;
        }
    }

    public class OneCraftSkip
    {
        public int minTime;
        public int maxTime = 1;

        [JsonInclude] private int skipPrice;

        [JsonIgnore]
        public int SkipPrice
        {
            get
            {
                // While the tutorial is running, every skip costs 0 whatever the configured
                // skipPrice.
                if (GameController.TutorialController.isTutorStarted)
                {
                    return 0;
                }
                return skipPrice;
            }
        }

        [JsonInclude] private UseResource price;

        [JsonIgnore]
        public UseResource Price
        {
            get { return price; }
            set { this.price = value; }
        }

        public bool useVideo;
    }

    public class OneCarPriceModifier
    {
        public int incrementer;
        public float multiplier = 1;
    }

    public class CraftModels
    {
        /// <summary>
        /// Defaults apply when the JSON leaves out a part; each string names the model used for
        /// that part.
        /// </summary>
        public string body = "t1carbody1";
        public string bumper = "t1bumper1";
        public string head = "t1head1";
        public string hood = "t1hood1";
        public string spoiler = "t1spoiler1";
        public string wheel = "t1wheel1";
        public string wing = "t1wing1";
    }

    public class CarCraftParams
    {
        /// <summary>
        /// One craft time per tier, found by tier in GetCarCraftParams and OneCar.GetCraftParams.
        /// </summary>
        [Tier] public int tier;
        public int time;
    }

    public class CarTTXLocale
    {
        public CarCraftTTXType type;
        public string localeKey;
    }
}
