/*
 * Returns value unless it still holds the int.MaxValue marker; otherwise returns a random int from
 * min to max.
 */
namespace Assets.Scripts
{
    using UnityEngine;
    public class RandomValueInt
    {
        public int min = int.MaxValue;
        public int max = int.MaxValue;
        public int value = int.MaxValue;

        public int GetValue()
        {
            if (this.value != int.MaxValue)
            {
                return this.value;
            }
            else
            {
                // The int version of Random.Range excludes its upper bound, so +1 makes max
                // reachable: 2..4 gives 2, 3 or 4.
                return Random.Range(this.min, this.max + 1);
            }
        }
    }
}
