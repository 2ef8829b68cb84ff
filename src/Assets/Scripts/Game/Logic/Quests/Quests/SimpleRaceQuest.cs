/*
 * Simulates a timed race quest that runs while the player's reserved car is away. TryGetCar checks
 * the reserved slot and the price, flags the car as in race, sets the end time and locks the
 * quest. OnLockQuest then pays the price and calls GenerateStat, which picks the player's
 * finishing place and builds two parallel racer lists: start times in currentPlaces and final
 * times in finishPlaces. While the quest is locked, GetCurrentPlaces blends each racer from start
 * time toward final time as real time passes. When the end time has passed, UpdateProgress
 * completes the quest, and OnFinalizeQuest pays the award, adjusted by boosters and video.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic.Quests.Templates;
using Assets.Scripts.Game.UserData;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.GameAnalytics;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.Logic.Quests.Quests
{
    /// <summary>
    /// One racer in a standings list; currentTime is a race time, so a lower value ranks higher.
    /// </summary>
    internal class OneRacePlace
    {
        public int currentTime;
        public bool isPlayer;
        /// <summary>
        /// Index into the rating locale list, chosen in GeneratePlaces.
        /// </summary>
        public int racerIndex;

        public OneRacePlace(OneRacePlace source)
        {
            currentTime = source.currentTime;
            isPlayer = source.isPlayer;
            racerIndex = source.racerIndex;
        }

        public OneRacePlace()
        {
        }
    }

    /// <summary>
    /// Orders racers by ascending currentTime, so the lowest time sorts first and equal times
    /// compare as 0.
    /// </summary>
    internal class OneRacePlaceComparer : IComparer<OneRacePlace>
    {
        public OneRacePlaceComparer()
        {
        }

        public int Compare(OneRacePlace x, OneRacePlace y)
        {
            if (x.currentTime > y.currentTime)
            {
                return 1;
            }


            if (x.currentTime < y.currentTime)
            {
                return -1;
            }


            return 0;
        }
    }


    internal class SimpleRaceQuest : BaseQuest
    {
        /// <summary>
        /// Start times of each racer. GetCurrentPlaces may add random time corrections to them.
        /// </summary>
        [JsonInclude]
        private List<OneRacePlace> currentPlaces = new List<OneRacePlace>();

        /// <summary>
        /// Final times, in the same index order as currentPlaces. Index i is finishing place i + 1.
        /// </summary>
        [JsonInclude]
        private List<OneRacePlace> finishPlaces = new List<OneRacePlace>();

        [JsonInclude]
        public List<BoostType> activeBoosters = new List<BoostType>();

        /// <summary>
        /// Inventory slot of the car chosen for the race; -1 means nothing is reserved, and
        /// TryGetCar then returns false.
        /// </summary>
        public int carSlotReserved = -1;

        public float currentRaceTime;
        private bool needRecalc = true;
        /// <summary>
        /// Race progress fraction (0..1) at which the next random time correction may happen; it
        /// grows by GetChangeInterval after each check.
        /// </summary>
        public float nextPersentageChange;
        /// <summary>
        /// Cached sorted standings returned by GetCurrentPlaces; rebuilt only when needRecalc is
        /// set.
        /// </summary>
        private List<OneRacePlace> retPlaces = new List<OneRacePlace>();
        public RaceTemplate raceTemplate;
        public int raceStartTime;
        /// <summary>
        /// 1-based finishing place of the player.
        /// </summary>
        public int resultPlace;
        /// <summary>
        /// Unix time halfway through the race, set in TryGetCar.
        /// </summary>
        public int timeToChangePlaces;
        [JsonIgnore]
        public bool wasCarDeployed = false;

        [JsonIgnore]
        public bool wasVideo;

        public UseResource award;

        public SimpleRaceQuest()
        {
        }

        public SimpleRaceQuest(RaceTemplate template)
            : base(template)
        {
            raceTemplate = template;
        }

        /// <summary>
        /// Returns the live standings and caches them until UpdateProgress sets needRecalc again.
        /// Callers receive the same list instance each time.
        /// </summary>
        public List<OneRacePlace> GetCurrentPlaces()
        {
            if (needRecalc)
            {
                retPlaces.Clear();
                for (var i = 0; i < currentPlaces.Count; i++)
                {
                    var newItem = new OneRacePlace(currentPlaces[i]);
                    newItem.isPlayer = currentPlaces[i].isPlayer;
                    // Fraction of race time elapsed: with raceTime 600 and 150 s left, 1 - 150/600
                    // = 0.75; it is 0 at start and 1 at the end.
                    float lerpValue =
                        1 - (float) (endLockTime - GameController.CurrentUnixTime) / (float) raceTemplate.raceTime;
                    // The leader (index 0) never gets corrections. nextPersentageChange is shared
                    // by all racers in this loop, so after one racer passes it, later racers
                    // compare against the raised threshold.
                    if (lerpValue > nextPersentageChange && i != 0)
                    {
                        var keyVal = Random.Range(0, 100);

                        // The chance shrinks as the race goes on: with probability 0.5 at lerp
                        // 0.4, a roll below 30 (of 0..99) applies the correction.
                        if (keyVal < raceTemplate.raceParams.timeCorrectionPropability*100f*(1 - lerpValue))
                        {
                            // The correction is written into the stored start time, so it persists
                            // and also affects the blend computed just below.
                            currentPlaces[i].currentTime += raceTemplate.raceParams.GetCorrection();
                            Debug.LogFormat("Correct time for {0} place", i + 1);
                        }

                        nextPersentageChange += raceTemplate.raceParams.GetChangeInterval();
                    }

                    // Linear blend from start time to final time, truncated to int. At lerp 1 each
                    // racer shows its final time.
                    newItem.currentTime = (int) Mathf.Lerp(
                        currentPlaces[i].currentTime
                        , finishPlaces[i].currentTime
                        , lerpValue);
                    retPlaces.Add(newItem);
                }

                // Re-sorts by displayed time, so a racer's position in the returned list can
                // differ from its index in currentPlaces.
                retPlaces.Sort(new OneRacePlaceComparer());
                needRecalc = false;
            }


            return retPlaces;
        }

        /// <summary>
        /// Each call also adds the frame delta to currentRaceTime. Returns true only once
        /// endLockTime is set (positive) and the current Unix time is strictly past it.
        /// </summary>
        public override bool IsComplete()
        {
            currentRaceTime += Time.deltaTime;
            if (endLockTime > 0)
            {
                if (GameController.CurrentUnixTime > endLockTime)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works only while the race is in LockedProgress. Otherwise it returns at once, so
        /// finished races are not completed twice.
        /// </summary>
        public override void UpdateProgress(object[] param = null)
        {
            if (state != QuestState.LockedProgress)
            {
                return;
            }

            base.UpdateProgress(param);
            // Forces the next GetCurrentPlaces call to recompute the standings.
            needRecalc = true;
            if (IsComplete() && state == QuestState.LockedProgress)
            {
                GameController.QuestController.CompleteQuest(this);
                currentRaceTime = 0f;
            }
        }

        /// <summary>
        /// Writes compact JSON. The private place lists are included through JsonInclude, while
        /// wasCarDeployed and wasVideo are skipped through JsonIgnore.
        /// </summary>
        public override string Serialize()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
            return writer.ToString();
        }

        public override void Deserialize(string serialized)
        {
            // Fills this existing instance from the JSON instead of creating a new quest object.
            JsonMapper.ToObject<SimpleRaceQuest>(serialized, this);
        }

        /// <summary>
        /// Clears the in-race flag on the reserved car, rechecks car-triggered quests and marks the
        /// inventory for saving.
        /// </summary>
        private void ReleaseCar()
        {
            var car = GetCar();

            car.isInRace = false;
            GameController.QuestController.CheckQuest(QuestTrigger.Car);
            GameController.UserData.inventoryData.Invalidate();
        }

        public override void OnCompleteQuest()
        {
            base.OnCompleteQuest();

            ReleaseCar();
        }

        /// <summary>
        /// Finds the car in the reserved slot that is currently flagged as in race; if several
        /// match, the last one wins. Logs an error and returns null when none matches.
        /// </summary>
        private OneReadyCar GetCar()
        {
            OneReadyCar car = null;
            foreach (var oneCar in GameController.Inventory.Data.cars)
            {
                if (oneCar.placeNum == carSlotReserved && oneCar.isInRace)
                {
                    car = oneCar;
                }
            }

            if (car == null)
            {
                Debug.LogErrorFormat("Cannot find race car on questComplete!");
            }

            return car;
        }

        /// <summary>
        /// Chooses the player's place and builds the racer lists. Outside the tutorial there are
        /// two ways to choose the place: for a car other than the template's target car, the place
        /// comes from its stats; for the target car, it comes from the highest reward's place
        /// range. In the tutorial the place is always 1.
        /// </summary>
        public void GenerateStat()
        {
            award = null;
            var car = GetCar();
            if (!GameController.TutorialController.isTutorStarted)
            {
                if (car.ID != raceTemplate.targetCarID)
                {
                    var places = new Dictionary<CarCraftTTXType, int>();
                    foreach (var oneRace in raceTemplate.places)
                    {
                        // Each stat band [minValue, maxValue) that contains the car's value gives
                        // a random place in [minPlace, maxPlace]. A later matching band overwrites
                        // an earlier one, and -1 remains if none matches.
                        var ttx = car.GetTTX(oneRace.ttx);
                        // Each stat may appear only once in raceTemplate.places, since
                        // Dictionary.Add throws on a duplicate key.
                        places.Add(oneRace.ttx, -1);
                        foreach (var placeTuple in oneRace.places)
                        {
                            if (ttx >= placeTuple.minValue && ttx < placeTuple.maxValue)
                            {
                                places[oneRace.ttx] = Random.Range(placeTuple.minPlace, placeTuple.maxPlace + 1);
                            }
                        }
                    }

                    float resultPlacesValue = 0f;
                    float coeff = 0f;
                    foreach (var pair in places)
                    {
                        var c = raceTemplate.places.First(s => s.ttx == pair.Key).coeff;
                        coeff += c;
                        resultPlacesValue += pair.Value*c;
                    }

                    // Weighted average of the stat places, rounded up: place 2 with coeff 1 and
                    // place 5 with coeff 3 give (2 + 15) / 4 = 4.25, which becomes 5.
                    resultPlace = Mathf.CeilToInt(resultPlacesValue/coeff);
                }
                    //Tutor first race generate
                else
                {
                    // Uses the reward entry with the largest count (the first one on ties, since
                    // the comparison is strict) and picks a random place in its range.
                    var maxReward = int.MinValue;
                    foreach (var oneReward in raceTemplate.rewards)
                    {
                        if (oneReward.reward.count > maxReward)
                        {
                            maxReward = oneReward.reward.count;
                            resultPlace = Random.Range(oneReward.minPlace, oneReward.maxPlace + 1);
                        }
                    }
                }
            }
            else
            {
                resultPlace = 1;
            }

            GeneratePlaces();

            var placesCopy = new List<OneRacePlace>();
            placesCopy.AddRange(finishPlaces);

            // Reads the place back from the generated list, because GeneratePlaces may have moved
            // it with the speedUp booster. If no entry is flagged as player, the earlier value
            // stays.
            for (var i = 0; i < placesCopy.Count; i++)
            {
                if (placesCopy[i].isPlayer)
                {
                    resultPlace = i + 1;
                }
            }

            // Stores the base award for that place; boosters and video are applied later, in
            // GetTotalAward.
            award = new UseResource(raceTemplate.GetRewardByPlace(resultPlace));
        }

        private void GeneratePlaces()
        {
            //generate racers count
            var maxEnemies = -1;
            // The field size is the largest maxPlace of any stat band.
            foreach (var oneRace in raceTemplate.places)
            {
                foreach (var placeTuple in oneRace.places)
                {
                    maxEnemies = Math.Max(maxEnemies, placeTuple.maxPlace);
                }
            }

            if (activeBoosters.Contains(BoostType.speedUp))
            {
                RaceGeneralParams boostSettings = GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams;
                // The speedUp booster changes the place through config and is clamped to 1 at
                // best.
                resultPlace = boostSettings.GetModifiedBoostValue(resultPlace, BoostType.speedUp, raceTemplate.raceType);
                if (resultPlace < 1)
                {
                    resultPlace = 1;
                }
            }

            var playerplaceInsideIndex = -1;

            //generate racers
            //randomize places
            var randomizedPool = new List<int>(maxEnemies);
            // Draws distinct random indices into the rating locale list, one per racer. The loop
            // runs until it has maxEnemies distinct values, so that list must hold at least that
            // many entries.
            while (randomizedPool.Count != maxEnemies)
            {
                int rndint = Random.Range(0, GameController.ConfigManager.RatingConfig.GetLocaleList().Count);
                if (!randomizedPool.Contains(rndint))
                {
                    randomizedPool.Add(rndint);
                }
            }

            for (var i = 0; i < maxEnemies; i++)
            {
                var place = new OneRacePlace();
                if (i == 0)
                {
                    place.currentTime = 0;
                }
                else
                {
                    // Each racer finishes GetEnemyDistance after the one ahead, so finishPlaces is
                    // built in finishing order.
                    place.currentTime = finishPlaces[i - 1].currentTime + raceTemplate.raceParams.GetEnemyDistance();
                }


                // The player sits at index resultPlace - 1. No entry is flagged if resultPlace is
                // greater than the field size.
                place.isPlayer = (i + 1) == resultPlace;
                if (place.isPlayer)
                {
                    playerplaceInsideIndex = i;
                }

                place.racerIndex = randomizedPool[i];

                finishPlaces.Add(place);
                currentPlaces.Add(new OneRacePlace(place));
            }


            //correct current race
            //если предыдущее место равно последнему - пробуем добежать до финиша вместе
            //если текущее место равно нулевому - бежим без врагов
            if (playerplaceInsideIndex != currentPlaces.Count - 1 && playerplaceInsideIndex != 0)
            {
                // When the player is neither first nor last, the start entry is replaced by one
                // behind the next racer's start time. The blend then shows the player overtaking
                // during the race. The replacement keeps the default racerIndex.
                var placeR = new OneRacePlace
                {
                    isPlayer = currentPlaces[playerplaceInsideIndex].isPlayer,
                };


                placeR.currentTime = currentPlaces[playerplaceInsideIndex + 1].currentTime +
                                     raceTemplate.raceParams.GetEnemyDistance();

                currentPlaces[playerplaceInsideIndex] = placeR;
            }
        }


        /// <summary>
        /// Pays the total award and records a win or loss for this race type.
        /// </summary>
        public override void OnFinalizeQuest()
        {
            var boosterSettings = GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams;
            var typeSettings = boosterSettings.GetGeneralParamsByType(raceTemplate.raceType);
            // Win when the place fraction is within the threshold: place 2 of 8 is 0.25, which
            // wins if winStatePersentage is at least 0.25.
            bool isResulWin = (float) resultPlace/finishPlaces.Count <= typeSettings.winStatePersentage;
            GameController.UserData.questData.userStory.AddWinRace(raceTemplate.raceType, isResulWin);
            GameController.ResourceController.AddResource(GetTotalAward());
            GameController.UserData.playerData.Invalidate();
            base.OnFinalizeQuest();
        }

        /// <summary>
        /// Works on a copy, so the stored base award stays unchanged.
        /// </summary>
        public UseResource GetTotalAward()
        {
            var useAward = new UseResource(award);
            if (activeBoosters.Contains(BoostType.revardX2))
            {
                var boosterSettings = GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams;
                useAward.count = boosterSettings.GetModifiedBoostValue(
                    useAward.count, BoostType.revardX2, raceTemplate.raceType);
            }

            // nextVideoAwardIndex 0 means no video reward; otherwise the modifier at index - 1 is
            // applied. For example, 100 with multiplier 1.5 and incrementer 10 gives floor(150) +
            // 10 = 160.
            if (nextVideoAwardIndex != 0)
            {
                QuestRewardModifyer awardModifyer = RewardForVideo(nextVideoAwardIndex - 1);
                if (awardModifyer != null)
                {
                    useAward.count = (int) Mathf.Floor(useAward.count*awardModifyer.multiplier) + awardModifyer.incrementer;
                }
            }

            return useAward;
        }

        /// <summary>
        /// Pays the entry price, then generates results and records the start time. GenerateStat
        /// finds the car through GetCar, so the reserved car must already be flagged as in race
        /// when this runs.
        /// </summary>
        public override void OnLockQuest()
        {
            base.OnLockQuest();
            GameController.ResourceController.UseResource(raceTemplate.price);
            GenerateStat();
            raceStartTime = GameController.CurrentUnixTime;
        }



        /// <summary>
        /// During or after the race, one entry per racer; before it, one entry per stat requirement
        /// in the template.
        /// </summary>
        public override int GetTemplateDataCount()
        {
            if (state == QuestState.LockedProgress || state == QuestState.Complete)
            {
                return currentPlaces.Count;
            }

            return raceTemplate.places.Count;
        }

        public override string GetQuestPlace()
        {
            return "Uruguai-city";
        }

        public override string GetTemplateDataSpriteForTarget(int index)
        {
            return string.Empty;
        }

        public override string GetTemplateDataTargetName(int index)
        {
            return string.Empty;
        }

        /// <summary>
        /// Before the race, shows the lowest minValue among the bands of stat index as "Min: x".
        /// Returns empty while racing or when complete, or if the stat has no bands.
        /// </summary>
        public override string GetTemplateDataTargetDescription(int index)
        {
            if (state == QuestState.LockedProgress || state == QuestState.Complete)
            {
                return string.Empty;
            }

            var targetDescriptio = string.Empty;
            OneRaceTtxPlace minTarget = null;
            foreach (var placeTuple in raceTemplate.places[index].places)
            {
                if (minTarget == null)
                {
                    minTarget = placeTuple;
                }
                else if (placeTuple.minValue < minTarget.minValue)
                {
                    minTarget = placeTuple;
                }
            }

            if (minTarget == null)
            {
                return string.Empty;
            }

            targetDescriptio = string.Format("Min: {0}", minTarget.minValue);

            return targetDescriptio;
        }

        /// <summary>
        /// Localized name of the stat at index; empty while racing or when complete.
        /// </summary>
        public override string GetTemplateDataTargetHeader(int index)
        {
            if (state == QuestState.LockedProgress || state == QuestState.Complete)
            {
                return string.Empty;
            }

            var ttxType = raceTemplate.places[index].ttx;
            var localeKey = GameController.ConfigManager.CarCraftConfig.GetCarTTXLocale(ttxType).localeKey;
            var targetHeader = Locale.Locale.Instance.GetLocale(localeKey);
            return targetHeader;
        }

        public override string GetQuestDescription()
        {
            return string.Format("TEST RACE! {0}", raceTemplate.raceType);
        }


        /// <summary>
        /// Returns false if no slot is reserved, no free car is in that slot, or the price can't be
        /// paid. The car is committed only when wasCarDeployed is set; otherwise true only means
        /// the race could start.
        /// </summary>
        public bool TryGetCar()
        {
            if (carSlotReserved < 0)
            {
                return false;
            }

            OneReadyCar car = null;

            foreach (var oneCar in GameController.Inventory.Data.cars)
            {
                if (oneCar.placeNum == carSlotReserved && !oneCar.isInRace)
                {
                    car = oneCar;
                }
            }

            if (car == null)
            {
                Debug.LogError("Cannot find car for race quest");
                return false;
            }


            if (!GameController.ResourceController.CanUseResource(raceTemplate.price))
            {
                return false;
            }

            if (wasCarDeployed)
            {
                car.isInRace = true;
                GameController.QuestController.CheckQuest(QuestTrigger.Car);
                GameController.UserData.inventoryData.Invalidate();
                // A raceTime of 600 ends the race 600 s from now, and timeToChangePlaces falls 300
                // s from now.
                endLockTime = GameController.CurrentUnixTime + raceTemplate.raceTime;
                timeToChangePlaces = GameController.CurrentUnixTime + raceTemplate.raceTime/2;
                GameController.QuestController.LockQuest(this);
            }

            return true;
        }

        public void ReserveCar(int slotNum)
        {
            carSlotReserved = slotNum;
        }

        /// <summary>
        /// Returns -1 when no car in the reserved slot is flagged as in race.
        /// </summary>
        public int GetSelectedCarID()
        {
            OneReadyCar car = null;
            foreach (var oneCar in GameController.Inventory.Data.cars)
            {
                if (oneCar.placeNum == carSlotReserved && oneCar.isInRace)
                {
                    car = oneCar;
                }
            }

            if (car == null)
            {
                return -1;
            }

            return car.ID;
        }

        /// <summary>
        /// Boosters the player owns are consumed from the inventory. The prices of the rest are
        /// summed into one charge, whose resource type comes from the last unowned booster's price.
        /// Every booster type needs a config entry, or First throws.
        /// </summary>
        public void ApplyBoosters(List<BoostType> selectedBoosts)
        {
            activeBoosters.AddRange(selectedBoosts);

            var useResource = new UseResource();
            var boosts = GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams.boosts;
            foreach (var oneBooster in selectedBoosts)
            {
                if (!GameController.UserData.inventoryData.IsHaveBoost(oneBooster))
                {
                    UseResource tempRsource = boosts.First(b => b.type == oneBooster).price;
                    useResource.count += tempRsource.count;
                    useResource.type = tempRsource.type;
                }
                else
                {
                    GameController.UserData.inventoryData.UseBooster(oneBooster);
                }
            }

            GameController.ResourceController.UseResource(useResource);
        }

        /// <summary>
        /// Moves the end time to now. IsComplete compares strictly, so it reports completion once
        /// the Unix clock advances past this value.
        /// </summary>
        public void ForceComplete()
        {
            endLockTime = GameController.CurrentUnixTime;
        }

        /// <summary>
        /// Locale key for the name of this race's type, taken from the per-type config.
        /// </summary>
        public string GetRaceNameToken()
        {
            RaceTypeParams param = GameController.ConfigManager.QuestGeneratorConfig.raceGeneralParams.GetGeneralParamsByType(raceTemplate.raceType);
            return param.nameLocaleKey;
        }

    }
}
