/*
 * Describes a car-crafting quest target given by a tier plus inclusive min–max ranges on some car
 * stats (TTX). The random Generate takes a car up to the locked tier cap, picks a random set of
 * distinct stat types, and widens each of that car's values by ttxCoeff into a range. The other
 * overload copies ranges, count and tier from generator params. CheckCar needs the exact tier and
 * then every listed stat inside its range, so an empty list lets tier alone decide.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Game.Logic.Quests.Templates
{
    public class CarCraftTemplateDataByParams : CarCraftTemplateData
    {
        [JsonInclude] private string dataType = "CarCraftTemplateDataByParams";
        private const string descriptionToken = "QUEST_CARCRAFT_BYPARAMS_DESCRIPTION";

        public List<OneCarTTX> ttxs = new List<OneCarTTX>();

        public CarCraftTemplateDataByParams()
        {
        }

        public override bool CheckCar(OneCar car)
        {
            // Tier must match exactly; a higher-tier car with fitting stats still fails.
            if (car == null || car.tier != tier)
            {
                return false;
            }

            foreach (var ttx in ttxs)
            {
                var value = car.GetTTX(ttx.type);
                // Both bounds are inclusive: with min 37 and max 63, both 37 and 63 pass.
                if (value < ttx.min || value > ttx.max)
                {
                    return false;
                }
            }

            return true;
        }

        public override string GetTemplateDataTargetName()
        {
            // A stat-range target has no single car to name, so the name is empty.
            return string.Empty;
        }

        public override string GetTemplateDataTargetDescription()
        {
            // {0} receives the tier; each range is then appended on its own line as "name:
            // min-max", using the enum name when the config has no locale entry for that stat.
            var text = string.Format(Locale.Locale.Instance.GetLocale(descriptionToken), tier);
            foreach (var ttx in ttxs)
            {
                var locale = GameController.ConfigManager.CarCraftConfig.GetCarTTXLocale(ttx.type);
                var name = locale != null ? Locale.Locale.Instance.GetLocale(locale.localeKey) : ttx.type.ToString();
                text += string.Format("\n{0}: {1}-{2}", name, ttx.min, ttx.max);
            }
            return text;
        }

        public override int GetOneCarPenalty()
        {
            var award = GameController.ConfigManager.QuestGeneratorConfig.cars.penalties.GetQuestParam(QuestType.CraftCar);
            return award.awardPerEssense[tier - 1];
        }

        public override void Generate(BaseQuestTypeParams<int, CarsQuestParams> config, int duration, bool isBlocked)
        {
            int maxTargetTier;
            GenerateLocks(isBlocked, true, out maxTargetTier);

            var car = GameController.ConfigManager.CarCraftConfig.GetRandomCar(maxTargetTier);
            if (car == null)
            {
                return;
            }

            tier = car.tier;
            // A fresh list, so regenerating never keeps ranges from an earlier roll.
            ttxs = new List<OneCarTTX>();

            var questParams = config.uniqueParams.GetQuestParam(QuestType.CraftCar);
            // A mutable copy of every stat type; chosen entries are removed so no type is picked
            // twice.
            var types = new List<CarCraftTTXType>((CarCraftTTXType[]) Enum.GetValues(typeof(CarCraftTTXType)));
            // Random.Range with ints excludes the upper bound, hence the +1. The clamp keeps the
            // count between 1 and the number of types: min 2 and max 5 with 3 types rolls 2–5 and
            // ends at most at 3.
            int ttxCount = Mathf.Clamp(UnityEngine.Random.Range(questParams.minTTXCount, questParams.maxTTXCount + 1), 1, types.Count);

            for (int i = 0; i < ttxCount; i++)
            {
                int index = UnityEngine.Random.Range(0, types.Count);
                var type = types[index];
                types.RemoveAt(index);

                float value = car.GetTTX(type);
                // Floor and ceil widen the range outward. With value 50 and coeff 0.25 this gives
                // 37.5 → 37 and 62.5 → 63, so for non-negative values and coefficient the source
                // car itself passes.
                ttxs.Add(new OneCarTTX
                {
                    type = type,
                    min = Mathf.FloorToInt(value * (1f - questParams.ttxCoeff)),
                    max = Mathf.CeilToInt(value * (1f + questParams.ttxCoeff))
                });
            }
        }

        public void Generate(CarsByTTXGeneratorParams t)
        {
            // Copies the list so later changes to the generator params don't reach this target;
            // null becomes an empty list.
            ttxs = t.ttxs != null ? new List<OneCarTTX>(t.ttxs) : new List<OneCarTTX>();
            count = t.count;
            tier = t.tier;
        }
    }
}
