/*
 * Contract for an object that can swap in its prefab and expose its GameObject.
 */
using UnityEngine;

namespace Assets.Scripts.Engine {
    public interface IUiReplacer {
        void ReplacePrefab();
        GameObject GetGameObject();
    }
}
