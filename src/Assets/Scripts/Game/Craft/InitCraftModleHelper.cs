/*
 * Static factories for the settings of the three craft places. Each pairs its resource type with
 * its own size, tier, time and price lock types and its size and tier modifiers. Time and price
 * modifiers are not set, so they keep the default ModifierId value.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Modify;

namespace Assets.Scripts.Game.Craft
{
    public class InitCraftModleHelper
    {
        /// <summary>
        /// Engine place: engine lock types and engine size and tier modifiers.
        /// </summary>
        public static CraftPlaceSetting GetEngineSetting()
        {
            return new CraftPlaceSetting()
            {
                Type = CustomResourceType.Engine,
                LockSize = GradeLockType.PlaceEngineSize,
                LockTier = GradeLockType.PlaceEngineTear,
                LockTime = GradeLockType.PlaceEngineTime,
                LockPrice = GradeLockType.PlaceEnginePrice,
                SizeModifier = ModifierId.SizeCraftEngineModifier,
                TierModifier = ModifierId.TierCraftEngineModifier,
            };
        }

        /// <summary>
        /// Body place: body lock types and body size and tier modifiers.
        /// </summary>
        public static CraftPlaceSetting GetBodySetting()
        {
            return new CraftPlaceSetting()
            {
                Type = CustomResourceType.Body,
                LockSize = GradeLockType.PlaceBodySize,
                LockTier = GradeLockType.PlaceBodyTear,
                LockTime = GradeLockType.PlaceBodyTime,
                LockPrice = GradeLockType.PlaceBodyPrice,
                SizeModifier = ModifierId.SizeCraftBodyModifier,
                TierModifier = ModifierId.TierCraftBodyModifier,
            };
        }

        /// <summary>
        /// Chassis place: chassis lock types and chassis size and tier modifiers.
        /// </summary>
        public static CraftPlaceSetting GetChasissSetting()
        {
            return new CraftPlaceSetting()
            {
                Type = CustomResourceType.Chassis,
                LockSize = GradeLockType.PlaceChassisSize,
                LockTier = GradeLockType.PlaceChassisTear,
                LockTime = GradeLockType.PlaceChassisTime,
                LockPrice = GradeLockType.PlaceChassisPrice,
                SizeModifier = ModifierId.SizeCraftChasissModifier,
                TierModifier = ModifierId.TierCraftChasissModifier,
            };
        }
    }
}
