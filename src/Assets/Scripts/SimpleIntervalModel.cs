/*
 * Range test where a negative min or max disables that side. Both bounds are inclusive, so 1..5
 * accepts 1 and 5.
 */
namespace Assets.Scripts
{
    public class SimpleInterval
    {
        public float min = -1;
        public float max = -1;

        public bool IsInRange(float value)
        {
            if (min >= 0 && value < min)
            {
                return false;
            }

            if (max >= 0 && value > max)
            {
                return false;
            }

            return true;
        }
    }
}
