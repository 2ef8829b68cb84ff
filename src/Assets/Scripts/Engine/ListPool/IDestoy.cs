/*
 * Pool contract with separate operations for destroying an item and releasing it.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool {
    public interface IDestoy<T> {
        void Destroy (T item);
        void Release(T item);
    }
}
