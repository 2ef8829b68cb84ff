/*
 * Registers its GameObject with the view-path controller on Awake, under the level assigned in the
 * inspector.
 */
using UnityEngine;

namespace Assets.Scripts.Game.CameraController
{
    public class UnitViewPoint : MonoBehaviour
    {
        [SerializeField]
        int level;
        void Awake()
        {
            Logic.GameController.ViewPathController.RegisterViewUnitPoint(level, gameObject);
        }
    }
}
