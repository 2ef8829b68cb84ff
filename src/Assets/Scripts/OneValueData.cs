/*
 * Generic holder pairing a data value with a float weight.
 */
using UnityEngine;
namespace Assets.Scripts
{
    public class OneWeightData<T>
    {
        public T data = default(T);
        public float weight = 0f;
    }
}
