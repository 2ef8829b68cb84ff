/*
 * Time range test: a negative minTime or maxTime disables that side. minTime is inclusive and
 * maxTime exclusive, so 0..5 accepts 0 but rejects 5.
 */
namespace Assets.Scripts
{
    public class TimeInterval
    {
        public float minTime = -1f;
        public float maxTime = -1f;


        public bool IsInTimeRange(float value)
        {
            if (minTime >= 0 && value < minTime)
            {
                return false;
            }

            if (maxTime >= 0 && value >= maxTime)
            {
                return false;
            }

            return true;
        }
    }
}
