/*
 * Holds a TTXVisualize that can be swapped for a fresh instance of ReplacerPrefab and forwards
 * FillData to whichever instance is current. ReplacePrefab creates the new instance under this
 * transform and copies the old one's placement. It then destroys the old instance and repoints
 * component to the new one. Callers should fetch component or its GameObject after replacing, not
 * before.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Configs.Craft;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class TTxReplacer : MonoBehaviour, IUiReplacer
    {
        [SerializeField]
        private GameObject ReplacerPrefab;

        [SerializeField]
        private TTXVisualize component;

        public void FillData(OneCustomResourceConfig resource, DetailTTXType type, float value)
        {
            component.FillData(resource, type, value);
        }

        public void ReplacePrefab()
        {
            var createdObject =
                (GameObject) Instantiate(ReplacerPrefab, this.transform);
            createdObject.transform.position = this.component.transform.position;
            createdObject.transform.rotation = this.component.transform.rotation;
            createdObject.transform.localScale = this.component.transform.localScale;
            DestroyImmediate(component.gameObject);

            // The prefab's root needs a TTXVisualize; otherwise component becomes null and later
            // FillData calls fail.
            component = createdObject.GetComponent<TTXVisualize>();
        }

        public GameObject GetGameObject()
        {
            return this.component.gameObject;
        }

        public TTXVisualize Component()
        {
            return this.component;
        }

    }
}
