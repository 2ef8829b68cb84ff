/*
 * Applies scale, mirroring, tilt and a position offset to a wheel in a single pass on the next
 * Update after Reset, then stores the resulting local position.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    class WheelScaler : MonoBehaviour
    {

        public float wheelScale;
        public float wheelOffsetX;
        public float wheelAngle;
        public int direction;

        public Vector3 position = new Vector3();

        bool needForce; 

        /// <summary>
        /// Unity also calls Reset in the editor.
        /// </summary>
        public void Reset()
        {
            needForce = true; 
        }

        void Update()
        {
            if (!needForce)
                return;

            Renderer wheelRenderer = gameObject.GetComponent<Renderer>();

            float startYPos = wheelRenderer.bounds.size.y;

            Vector3 scale = Vector3.one;
            // Direction 1 gives x = -wheelScale; direction -1 gives x = wheelScale.
            scale.x *= -1 * direction * wheelScale;
            scale.y *= wheelScale;
            scale.z *= wheelScale;

            transform.localScale = scale;

            transform.transform.Rotate(Vector3.forward, wheelAngle * direction);

            float endYPos = wheelRenderer.bounds.size.y;

            // Raises the wheel by half the change in bounds height, so a height of 1.0 before and
            // 1.2 after moves it 0.1. Rotation and offsets add to the current transform.
            transform.localPosition = transform.localPosition + new Vector3(wheelOffsetX * direction, (endYPos - startYPos) / 2);
            position = transform.localPosition;

            needForce = false; 
        }
    }
}
