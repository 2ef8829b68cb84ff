/*
 * Switches an Image between its own look and a grayscale one, and restores the original material
 * and color on return. The first switch caches the image's material and color once, and that cache
 * is never refreshed afterwards. Grayscale uses the assigned material when there is one; otherwise
 * it tints with a luma-weighted gray.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class GrayscaleImage : MonoBehaviour
    {
        #region Fields

        [SerializeField] private Image image;
        [SerializeField] private Material grayscaleMaterial;

        private Material colorMaterial;
        private Color color;
        private bool isSaved;
        private bool isGrayscale;

        #endregion

        #region Public

        public void ActivateGrayscale()
        {
            if (isGrayscale || !SaveColor())
                return;

            isGrayscale = true;
            if (grayscaleMaterial != null)
            {
                image.material = grayscaleMaterial;
            }
            else
            {
                // Uses luma weights. For example, pure red (1,0,0) gives a grey of 0.299, with
                // alpha kept.
                float grey = color.r * 0.299f + color.g * 0.587f + color.b * 0.114f;
                image.color = new Color(grey, grey, grey, color.a);
            }
        }

        public void ActivateColor()
        {
            // Returns unless grayscale is active, so a second ActivateColor in a row does nothing.
            if (!isGrayscale || !SaveColor())
                return;

            isGrayscale = false;
            image.material = colorMaterial;
            image.color = color;
        }

        #endregion

        #region Private

        private bool SaveColor()
        {
            // Falls back to the Image on this object. If there is none, both switches do nothing.
            if (image == null)
                image = GetComponent<Image>();
            if (image == null)
                return false;

            if (!isSaved)
            {
                colorMaterial = image.material;
                color = image.color;
                isSaved = true;
            }
            return true;
        }

        #endregion
    }
}
