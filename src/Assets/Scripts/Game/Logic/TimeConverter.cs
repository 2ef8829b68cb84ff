/*
 * Splits a number of seconds into hours, minutes and seconds, with whole days folded into hours,
 * and formats them as hh:mm:ss.
 */
namespace Assets.Scripts.Game.Logic
{
    using System;

    /// <summary>
    /// Класс, расчитывающий время кулдауна.
    /// </summary>
    public class TimeConverter
    {
        private int hours;
        private int minutes;
        private int seconds;

        public TimeConverter(int unixTime)
        {
            this.UpdateTime(unixTime);
        }

        public void UpdateTime(int unixTime)
        {
            this.hours = 0;
            this.minutes = 0;
            this.seconds = 0;

            TimeSpan time = TimeSpan.FromSeconds(unixTime);
            // Days are folded into hours, so 90000 seconds gives 25 hours, 0 minutes and 0 seconds
            // instead of 1 hour.
            this.hours = time.Hours + (24 * time.Days);
            this.minutes = time.Minutes;
            this.seconds = time.Seconds;
        }

        public int Hours
        {
            get
            {
                return this.hours;
            }
        }

        public int Minutes
        {
            get
            {
                return this.minutes;
            }
        }

        public int Seconds
        {
            get
            {
                return this.seconds;
            }
        }
        
        /// <summary>
        /// Any field below 10 gets a leading zero. Hours of 100 or more print in full, so 90061
        /// seconds gives "25:01:01".
        /// </summary>
        public string GetHhMmSs()
        {
            string hh = this.Hours.ToString();
            string mm = this.Minutes.ToString();
            string ss = this.Seconds.ToString();

            if (this.Hours < 10)
            {
                hh = "0" + hh;
            }

            if (this.Minutes < 10)
            {
                mm = "0" + mm;
            }

            if (this.Seconds < 10)
            {
                ss = "0" + ss;
            }

            return hh + ":" + mm + ":" + ss;
        }
    }
}
