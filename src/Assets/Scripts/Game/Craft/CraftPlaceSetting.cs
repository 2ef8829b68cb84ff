/*
 * Holds the settings the CraftPlaceModel constructor reads for one place: the resource type, plus
 * a lock type and a modifier id for each of the size, tier, time and price grades. Any property
 * left unset keeps its enum default.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Modify;

namespace Assets.Scripts.Game.Craft
{
    public class CraftPlaceSetting
    {
        private CustomResourceType type;

        private GradeLockType lockSize;

        private GradeLockType lockTier;

        private GradeLockType lockTime;

        private GradeLockType lockPrice;

        /// <summary>
        /// Each modifier is handed to the matching GradeParam. The helper factories set only the
        /// size and tier modifiers.
        /// </summary>
        private ModifierId sizeModifier;

        private ModifierId tierModifier;

        private ModifierId timeModifier;

        private ModifierId priceModifier;

        public CustomResourceType Type { get { return type; } set { type = value; } }
        public GradeLockType LockSize { get { return lockSize; } set { lockSize = value; } }
        public GradeLockType LockTier { get { return lockTier; } set { lockTier = value; } }
        public GradeLockType LockTime { get { return lockTime; } set { lockTime = value; } }
        public GradeLockType LockPrice { get { return lockPrice; } set { lockPrice = value; } }
        public ModifierId SizeModifier { get { return sizeModifier; } set { sizeModifier = value; } }
        public ModifierId TierModifier { get { return tierModifier; } set { tierModifier = value; } }
        public ModifierId TimeModifier { get { return timeModifier; } set { timeModifier = value; } }
        public ModifierId PriceModifier { get { return priceModifier; } set { priceModifier = value; } }
        
    }
}
