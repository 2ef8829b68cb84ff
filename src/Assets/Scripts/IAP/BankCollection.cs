/*
 * Plain data holder: purchase ids with discounts, per-resource pack and discount lists, and two
 * unique ids.
 */
namespace Assets.Scripts.IAP {
    using System.Collections.Generic;
    using Assets.Scripts.Game.UserResources;

    public class BankCollection {

        public List<int> iaps;
        public List<float> discounts;

        public int uniqueIapId;

        public Dictionary<TypeResources, List<int>> resourcePacks;
        public Dictionary<TypeResources, List<int>> resourceDiscounts;
        public int uniqueSoftId;
    }
}
