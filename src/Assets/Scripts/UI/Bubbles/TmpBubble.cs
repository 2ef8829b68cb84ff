/*
 * Bubble subtype whose CreateBubble only writes a debug log message.
 */
using UnityEngine;

namespace Assets.Scripts.UI.BubbleManager
{
    public class TmpBubble : Bubble
    {
        public override void CreateBubble()
        {
            Debug.Log("call ovverride create bubble method");
        }
    }
}
