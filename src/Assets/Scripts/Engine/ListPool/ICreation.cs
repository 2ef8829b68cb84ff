/*
 * Factory contract that a list pool uses to build each new item.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.ListPool {
    public interface ICreation<T> {
        T Create ();
    }
}
