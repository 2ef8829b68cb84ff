/*
 * Keeps inactive car objects for reuse instead of destroying them. It holds two lists: whole cars
 * (CarComponent) matched by bundle, and body parts (CarPoolElement) matched by template, model and
 * bundle. Callers look for an inactive match first and register new objects with the Add methods.
 * Objects come back through DestroyCar or DisablePoolElement, which deactivate them so that later
 * lookups can return them.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.CarCustomization;
using UnityEngine;
namespace Assets.Scripts.Game.Logic
{
    public class CarPool : MonoBehaviour
    {
        List<CarComponent> poolList;
        List<CarPoolElement> poolElements;
        /// <summary>
        /// Cap for DestroyCar: while the list holds this many entries or fewer, a returned car is
        /// deactivated and kept; once it holds more, the car is removed and destroyed.
        /// </summary>
        private int maxCarCount = 3;

        private void Awake()
        {
            poolList = new List<CarComponent>();
            poolElements = new List<CarPoolElement>();
        }
        public CarComponent GetEmptyComponent(string bundle)
        {
            for (int i = 0; i < poolList.Count; i++)
            {
                // Destroyed Unity objects compare equal to null, so stale entries are pruned here,
                // and the i-- keeps the entry shifted into this slot from being skipped.
                if (poolList[i] == null)
                {
                    poolList.RemoveAt(i);
                    i--;
                    continue;
                }
                // Only inactive cars count as free; an active car with the same bundle is still in
                // use.
                if (poolList[i].bundle == bundle && !poolList[i].gameObject.activeSelf)
                {
                    return poolList[i];
                }
            }
            return null;
        }
        public void AddCarElement(CarComponent component)
        {
             poolList.Add(component);
        }
        public void DestroyCar(CarComponent component)
        {
            if (poolList.Count > maxCarCount)
            {
                poolList.Remove(component);
                Destroy(component.gameObject);
            }
            else
            {
                component.ResetMaterial();
                component.gameObject.SetActive(false);
            }
        }
        public GameObject PoolBodyElement(string template,string model, string bundle)
        {
            for (int i = 0; i < poolElements.Count;i++)
            {
                if (poolElements[i] == null)
                {
                    poolElements.RemoveAt(i);
                    i--;
                    continue;
                }
                if (poolElements[i].IsCurrentElement(template, model,  bundle) && ! poolElements[i].gameObject.activeSelf)
                {
                    return poolElements[i].gameObject;
                }
            }
            return null;
        }
        public void AddToPoolBodyElement(CarPoolElement element)
        {
            poolElements.Add(element);
        }
        /// <summary>
        /// The part is moved under the pool object and deactivated. The list is not changed, so
        /// PoolBodyElement finds the part again only if it was added with AddToPoolBodyElement.
        /// </summary>
        public void DisablePoolElement(CarPoolElement element)
        {
            if (element != null && element.gameObject.activeSelf)
            {
                element.gameObject.transform.SetParent(gameObject.transform);
                element.gameObject.SetActive(false);
            }
        }
    }
}
