/*
 * Carries the tier level, and optionally a detail id and a resource type, into a craft window, in
 * addition to the window type given to the base class.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.WindowData {
    public class CraftParamData : CraftWindowData {
        private readonly int tierLevel;
        /// <summary>
        /// Stays -1 when the two-argument constructor is used, in which case _type keeps its enum
        /// default.
        /// </summary>
        private readonly int detailId = -1;

        private readonly CustomResourceType _type;

        public CraftParamData(CustomResourceType typeWindow, int tierLevel) : base(typeWindow) {
            this.tierLevel = tierLevel;
        }

        public CraftParamData (CustomResourceType typeWindow, int tierLevel, int detailId, CustomResourceType type) : base(typeWindow) {
            this.tierLevel = tierLevel;
            this.detailId = detailId;
            _type = type;
        }

        public int TierLevel {
            get {
                return tierLevel;
            }
        }

        public int DetailId {
            get {
                return detailId;
            }
        }

        public CustomResourceType type {
            get {
                return _type;
            }
        }
    }
}
