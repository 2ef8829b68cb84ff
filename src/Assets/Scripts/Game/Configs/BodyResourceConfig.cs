/*
 * Holds one body part's three stats and its ID, with templates that data may override to combine
 * the inherited tier and the ID into icon and name keys. GetTTX returns one stat by type, and
 * GetTTXList returns all three as a dictionary cached in the inherited ttxList.
 */
using Assets.Scripts.Game.Configs.Craft;
using LitJson;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Configs
{
    [Dependency(dependencyObjectType = DependencyObjectType.Body)]
    public class BodyResourceConfig : OneCustomResourceConfig
    {
        [UniqueField(offset = 20000)]
        public int         ID;
        public float       rigidity    = 0;
        public float       SWAG        = 0;
        public float       cX          = 0;
        [JsonInclude]
        private string     iconTemplate= "body_tier{0}";
        [JsonInclude]
        private string     nameTemplate= "body_tier{0}_id{1}";

        public override int GetID()
        {
            return ID;
        }

        /// <summary>
        /// The default template has no {1} slot, so tier 2 gives body_tier2 whatever the ID is.
        /// </summary>
        public override string GetIcon()
        {
            return string.Format(iconTemplate, tier, ID);
        }

        /// <summary>
        /// With tier 2 and ID 20005 the default template gives body_tier2_id20005.
        /// </summary>
        public override string GetName()
        {
            return string.Format(nameTemplate, tier, ID);
        }

        /// <summary>
        /// Any type other than cX, rigidity or SWAG throws ArgumentOutOfRangeException.
        /// </summary>
        public override float GetTTX(Craft.DetailTTXType paramType)
        {
            switch (paramType)
            {
                case DetailTTXType.cX:
                    return cX;
                case DetailTTXType.rigidity:
                    return rigidity;
                case DetailTTXType.SWAG:
                    return SWAG;
                default:
                    throw new System.ArgumentOutOfRangeException("paramType", paramType, null);
            }
        }

        public override Dictionary<DetailTTXType, float> GetTTXList()
        {
            // Filled once, so stat changes made after the first call do not show in the returned
            // dictionary.
            if (ttxList == null)
            {
                ttxList = new Dictionary<Craft.DetailTTXType, float>();
                ttxList.Add(DetailTTXType.rigidity,rigidity);
                ttxList.Add(DetailTTXType.SWAG, SWAG);
                ttxList.Add(DetailTTXType.cX, cX);
            }

            return ttxList;
        }
    }
}
