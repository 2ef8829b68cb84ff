/*
 * Keeps a capped stack of inactive Component instances for reuse. GetObject pops a free instance
 * or asks the ICreation to make one. Release parks the item through IDestoy.Release while the
 * stack is below maxInstances, and destroys it otherwise. Creation and disposal are injected, so
 * the pool only decides when to create, park or destroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool
{
    public class ListPool<T> where T : Component
    {
        #region Fields

        private readonly ICreation<T> creator;
        private readonly IDestoy<T> destroyer;
        private readonly Stack<T> free = new Stack<T>();
        private int maxInstances;

        #endregion

        public ListPool(ICreation<T> creator, IDestoy<T> destroyer, int maxInstances)
        {
            this.creator = creator;
            this.destroyer = destroyer;
            this.maxInstances = maxInstances;
        }

        /// <summary>
        /// Lowering the cap destroys the surplus free items at once; raising it creates nothing.
        /// </summary>
        public int MaxInstances
        {
            set
            {
                maxInstances = value;
                while (free.Count > maxInstances)
                {
                    T item = free.Pop();
                    if (item != null)
                    {
                        destroyer.Destroy(item);
                    }
                }
            }
        }

        /// <summary>
        /// Tops the free stack up to count but never past maxInstances. For example, with 2 free,
        /// count 5 and max 4, it creates 2 more.
        /// </summary>
        public void PreinitPool(int count)
        {
            for (int i = free.Count; i < count && i < maxInstances; i++)
            {
                T item = creator.Create();
                destroyer.Release(item);
                free.Push(item);
            }
        }

        /// <summary>
        /// T is constrained to Component, so a parked item destroyed elsewhere compares equal to
        /// null and is dropped. The item returned is not reactivated here.
        /// </summary>
        public T GetObject()
        {
            while (free.Count > 0)
            {
                T item = free.Pop();
                if (item != null)
                {
                    return item;
                }
            }

            return creator.Create();
        }

        public void Release(T item)
        {
            // Null items and items already parked are ignored, so no item is ever pushed twice.
            if (item == null || free.Contains(item))
            {
                return;
            }

            if (free.Count < maxInstances)
            {
                destroyer.Release(item);
                free.Push(item);
            }
            else
            {
                destroyer.Destroy(item);
            }
        }
    }
}
