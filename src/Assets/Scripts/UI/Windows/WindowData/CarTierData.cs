/*
 * Read-only arguments for a car tier window, built through three constructors that set more ids
 * each. Fields a constructor skips keep their defaults. For example, new CarTierData(2) gives
 * SlotId 2, TierId 0 and CarId -1, and only the three-argument form sets CarId.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows.WindowData {
    public class CarTierData : BaseWindowData {
        private readonly int slotId;
        private readonly int tierId;
        private readonly int carId = -1;

        public CarTierData (int slotId) {
            this.slotId = slotId;
        }

        public CarTierData(int slotId, int tierId) {
            this.slotId = slotId;
            this.tierId = tierId;
        }

        public CarTierData(int slotId, int tierId, int carId) {
            this.slotId = slotId;
            this.tierId = tierId;
            this.carId = carId;
        }

        public int SlotId {
            get {
                return slotId;
            }
        }

        public int TierId {
            get {
                return tierId;
            }
        }

        public int CarId {
            get {
                return carId;
            }
        }
    }
}
