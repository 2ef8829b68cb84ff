/*
 * Registers a scene object with the tutorial controller at Awake under its ID; an empty ID skips
 * this. Scene-mask steps later centre a cutout on its target collider.
 */
using Assets.Scripts.Game.Logic;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial
{
    class TutorSceneElement : MonoBehaviour
    {
        [SerializeField]
        public string ID;
        [SerializeField]
        public Collider targetCollider;
        [SerializeField]
        public Collider simulateCollider;

        void Awake()
        {
            if (!string.IsNullOrEmpty(ID)) {
                // Registering again with the same ID replaces the earlier element.
                GameController.TutorialController.RegisterSceneElement(this, ID);
            }
        }
    }
}
