/*
 * Default ICreation: Create instantiates the prefab and deactivates the copy at once so it stays
 * hidden until used. It returns the copy's T component, adding one when the prefab has none.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool
{
    public class PrefabCreator<T> : ICreation<T> where T : Component
    {
        private readonly GameObject prefab;

        public PrefabCreator(GameObject prefab)
        {
            this.prefab = prefab;
        }

        public T Create()
        {
            GameObject instance = Object.Instantiate(prefab);
            instance.SetActive(false);
            T component = instance.GetComponent<T>();
            if (component == null)
            {
                component = instance.AddComponent<T>();
            }
            return component;
        }
    }
}
