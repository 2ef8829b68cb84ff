/*
 * Holds one engine's torque, durability and power plus its ID, with templates that data may
 * override to turn the inherited tier and the ID into icon and name keys. GetTTX returns one stat
 * by type, and GetTTXList caches all three in the inherited ttxList.
 */
using Assets.Scripts.Game.Configs.Craft;
using LitJson;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Configs
{
    [Dependency(dependencyObjectType = DependencyObjectType.Engine)]
    public class EngineResourceConfig : OneCustomResourceConfig
    {
        [UniqueField(offset = 10000)]
        public int         ID;
        public float       torque        = 0;
        public float       durability    = 0;
        public float       power         = 0;
        [JsonInclude]
        private string     iconTemplate  = "engine_tier{0}";
        [JsonInclude]
        private string     nameTemplate  = "engine_tier{0}_id{1}";

        public override int GetID()
        {
            return ID;
        }

        /// <summary>
        /// The default template only fills {0}, so tier 1 gives engine_tier1 and the ID is ignored.
        /// </summary>
        public override string GetIcon()
        {
            return string.Format(iconTemplate, tier, ID);
        }

        /// <summary>
        /// With tier 1 and ID 10003 the default template gives engine_tier1_id10003.
        /// </summary>
        public override string GetName()
        {
            return string.Format(nameTemplate, tier, ID);
        }

        /// <summary>
        /// Types other than power, torque or durability throw ArgumentOutOfRangeException.
        /// </summary>
        public override float GetTTX(Craft.DetailTTXType paramType)
        {
            switch (paramType)
            {
                case DetailTTXType.power:
                    return power;
                case DetailTTXType.torque:
                    return torque;
                case DetailTTXType.durability:
                    return durability;
                default:
                    throw new System.ArgumentOutOfRangeException("paramType", paramType, null);
            }
        }

        public override Dictionary<DetailTTXType, float> GetTTXList()
        {
            // Built on the first call only, so later changes to the three fields are not
            // reflected.
            if (ttxList == null)
            {
                ttxList = new Dictionary<Craft.DetailTTXType, float>();
                ttxList.Add(DetailTTXType.torque, torque);
                ttxList.Add(DetailTTXType.durability,durability);
                ttxList.Add(DetailTTXType.power, power);
            }

            return ttxList;
        }
    }
}
