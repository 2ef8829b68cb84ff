/*
 * Holds the data for one collection grid row: a tier header, a list of cars, or an empty row.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;

namespace Assets.Scripts.UI.Components.Collection
{
    public class TmpCollectionData
    {
        public List<OneCar> cars;
        public int tier;
        public bool isTier;
        public bool isEmpty;
    }
}
