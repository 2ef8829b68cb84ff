/*
 * Keeps the last 1000 tap timestamps in a ring buffer and counts how many of the newest taps
 * happened at or after a given time.
 */
namespace Assets.Scripts.Game.Logic
{
    using System.Collections.Generic;

    internal class TapSpeedCounter
    {
        private const int capasity = 1000;
        private int currentPointer;
        private List<float> taps = new List<float>(capasity);

        /// <summary>
        /// Every entry starts at -1, so unused entries never count for a non-negative target time.
        /// </summary>
        public TapSpeedCounter()
        {
            for (int i = 0; i < capasity; i++)
            {
                this.taps.Add(-1f);
            }
        }

        public void AddTap(float time)
        {
            this.taps[this.currentPointer] = time;
            this.currentPointer++;
            if (this.currentPointer >= capasity)
            {
                this.currentPointer = 0;
            }
        }

        /// <summary>
        /// Walks backward from the newest tap and stops at the first timestamp earlier than
        /// targetTime. It counts at most 1000. The result is right only if taps are added in
        /// non-decreasing time order. For example, with taps at 1, 2, 3 and 4, a target of 2.5
        /// gives 2.
        /// </summary>
        public int GetTapsByTime(float targetTime)
        {
            if (targetTime < 0f)
            {
                return 0;
            }

            int count = 0;
            int index = this.currentPointer - 1;
            if (index < 0)
            {
                index = capasity - 1;
            }

            while (count < capasity && this.taps[index] >= targetTime)
            {
                count++;
                index--;
                if (index < 0)
                {
                    index = capasity - 1;
                }
            }

            return count;
        }
    }
}
