/*
 * Config data for bank drop and discount actions: intervals and durations for active and inactive
 * players, collections, default binding, allowed weekdays and a fixed discount.
 */
using Assets.Scripts.Game.Configs;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Logic.Bank
{
    public class DropConfig
    {
        public int dropInterval;
        public int discountInterval;

        public int dropTime;
        public int dropDiscount;

        public int noActiveDropInterval;
        public int noActiveDiscountInterval;

        public int noActiveDropTime;
        public int noActiveDiscountTime;

        public List<BankCollectionConfig> dropCollections;

        public BindingType defaultBinding;

        public List<DayOfWeek> dropDays;

        public List<DayOfWeek> discountDays;

        public float fixDiscount;
    }
}
