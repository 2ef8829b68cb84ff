/*
 * Default IDestoy for components: destroying removes the whole GameObject, while releasing only
 * deactivates it for reuse.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool
{
    public class ItemDestroyer<T> : IDestoy<T> where T : Component
    {
        public void Destroy(T item)
        {
            Object.Destroy(item.gameObject);
        }

        public void Release(T item)
        {
            item.gameObject.SetActive(false);
        }
    }
}
