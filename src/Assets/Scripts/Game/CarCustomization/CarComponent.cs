/*
 * Holds a car part's renderer and default material. It swaps the first material slot between the
 * default material and a unique one, and recolors or re-shades the part. In play mode it edits the
 * default material directly. Outside play mode it clones the renderer's shared material and
 * assigns the clone.
 */
using UnityEngine;

namespace Assets.Scripts.Game.CarCustomization
{
    public class CarComponent : MonoBehaviour
    {
        [SerializeField] private Material defaultMaterial;
        [SerializeField] private Renderer bodyRenderer;
        public string bundle;

        /// <summary>
        /// Holds the default material's texture only when that texture's name does not contain
        /// "unique".
        /// </summary>
        private Texture defaulTexture;

        public Material DefaultMaterial
        {
            get { return defaultMaterial; }
        }

        public Texture DefaulTexture
        {
            get { return defaulTexture; }
        }

        public void SetRenderer(Renderer bodyRenderer)
        {
            this.bodyRenderer = bodyRenderer;
        }

        public void SetDefaultMaterial(Material defaultMaterial)
        {
            this.defaultMaterial = defaultMaterial;

            // The material must have a main texture; otherwise reading its name throws.
            if (!defaultMaterial.mainTexture.name.Contains("unique"))
            {
                defaulTexture = defaultMaterial.mainTexture;
            }
        }

        public void ApplyNewColor(Color color)
        {
            if (Application.isPlaying)
            {
                defaultMaterial.SetColor("_Color", color);
            }
            else
            {
                // Outside play mode the renderer receives an edited copy, so the shared material
                // it used is left unchanged.
                Material newMaterial = new Material(bodyRenderer.sharedMaterial);
                newMaterial.SetColor("_Color", color);
                bodyRenderer.sharedMaterial = newMaterial;
            }
        }

        public void SetShader(Shader shader)
        {
            if (Application.isPlaying)
            {
                defaultMaterial.shader = shader;
            }
            else
            {
                Material newMaterial = new Material(bodyRenderer.sharedMaterial);
                newMaterial.shader = shader;
                bodyRenderer.sharedMaterial = newMaterial;
            }
        }

        public void ResetMaterial()
        {
            if (bodyRenderer == null)
            {
                return;
            }

            // Renderer.materials returns an array, so the changed array must be assigned back for
            // slot 0 to take effect.
            Material[] mats = bodyRenderer.materials;

            mats[0] = defaultMaterial;

            bodyRenderer.materials = mats;
        }

        public void SetUniqueMaterial(Material uniqueMaterial)
        {
            if (bodyRenderer == null)
            {
                return;
            }

            Material[] mats = bodyRenderer.materials;

            mats[0] = uniqueMaterial;

            bodyRenderer.materials = mats;
        }

        public void SetTexture(Texture texture)
        {
            // Changes the default material in either mode, without the edit-mode copy.
            defaultMaterial.mainTexture = texture;
        }
    }
}
