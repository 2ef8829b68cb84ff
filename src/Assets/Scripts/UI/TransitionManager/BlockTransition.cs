/*
 * Inspector-editable group of block items and animator items forming one block transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.TransitionManager
{
    [Serializable]
    public class BlockTransition
    {
        public List<BlockItem> AnimateItems;
        public List<AnimatorItem> AnimatorItems;
    }
}
