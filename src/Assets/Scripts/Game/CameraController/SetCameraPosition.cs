/*
 * Holds only a serialized position value and has no behaviour of its own.
 */
using UnityEngine;

namespace Assets.Scripts.Game.CameraController
{
    public class SetCameraPosition : MonoBehaviour
    {
        public Vector3 Position;
    }
}
