/*
 * Holds inspector-set tuning values for canvas fly and fade animations and for world-space element
 * scale, exposed read-only; the defaults 0.0015 for world elements and 0.005 for bubbles apply
 * only when the serialized value is left unchanged.
 */
using UnityEngine;

namespace Assets.Scripts.Game.UI
{
    public class CanvasConfig : MonoBehaviour
    {
        [SerializeField]
        float flyDistance;

        [SerializeField]
        float flyTime;

        [SerializeField]
        float alphaShowTime;

        [SerializeField]
        float alphaHideTime;

        [SerializeField]
        float scaleWorldElements = 0.0015f;



        [SerializeField]
        float bubbleScale = 0.005f;

        public float ScaleWorldElements { get { return scaleWorldElements; } }

        public float FlyDistance { get { return flyDistance; } }

        public float FlyTime { get { return flyTime; } }

        public float AlphaShowTime { get { return alphaShowTime; } }

        public float AlphaHideTime { get { return alphaHideTime; } }

        public float BubbleScale { get { return bubbleScale; } }

    }
}
