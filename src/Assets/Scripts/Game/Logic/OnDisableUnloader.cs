/*
 * When the object is disabled on a device whose memory type is no higher than the configured
 * maximum, unloads the textures behind the sprites of the single image field and of every image in
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Logic
{
    class OnDisableUnloader : MonoBehaviour
    {
        [SerializeField]
        private MemoryType maxMemoryType;

        [SerializeField]
        private Image image;

        [SerializeField]
        private bool needAutoCollect;

        [SerializeField]
        private List<Image> images;

        void Awake()
        {
            // By default, GetComponentsInChildren includes this object and active children only.
            Image[] imgs = GetComponentsInChildren<Image>();

            if (images == null)
            {
                images = new List<Image>(imgs.Length);
            }

            // Appends to any list set in the inspector rather than replacing it, so an image
            // listed there and also found here appears twice.
            images.AddRange(imgs);

        }
        void OnDisable()
        {
            int mType = (int)maxMemoryType;
            int currentType = (int)PerfomanceController.Instance.MemoryType;
            // Compares the enums as integers, so unloading happens only when the device's memory
            // type value does not exceed maxMemoryType's.
            if (currentType <= mType)
            {
                Unload(image);
                if (images != null)
                {
                    foreach (Image img in images)
                    {
                        Unload(img);
                    }
                    
                }
            }
        }

        private void Unload(Image targetImage)
        {
            if (targetImage != null && targetImage.sprite != null)
            {
                // Only the sprite's texture is unloaded; the Sprite and the Image keep their
                // references.
                Resources.UnloadAsset(targetImage.sprite.texture);
            }
        }
    }
}
