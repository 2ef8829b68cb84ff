using UnityEngine;
using System;

namespace Game.Configs
{
    /// <summary>
    /// Serializable so Unity can fill these fields from data. Unset fields stay 0.
    /// </summary>
    [System.Serializable]
    public class RateConfig
    {
        //Открытие конкретной машины
        public int openCars; 

        //Рейтинг за уровни открываемых ворот
        public int gradeCounts;

        //Проработка контракта
        public int contractCounts;

        //интервал
        public int interval;
    }
}
