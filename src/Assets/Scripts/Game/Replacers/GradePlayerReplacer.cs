/*
 * A scene component that holds a GradeComponent, forwards grade button state to it and can swap it
 * for a fresh instance of a configured prefab.
 */
namespace Assets.Scripts.Game.Replacers
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Configs;
    using Assets.Scripts.UI.Windows;
    using UnityEngine;    

    public class GradePlayerReplacer : MonoBehaviour, IUiReplacer
    {
        [SerializeField]
        private GameObject ReplacerPrefab;

        [SerializeField]
        private GradeComponent component;

        public void FillButtonState<T>(GradeList<T> grades, int currentGrade) where T : OneGrade
        {
            this.component.FillButtonState(grades, currentGrade, false);
        }

        /// <summary>
        /// The new instance is parented here and takes the old component's world position, rotation
        /// and local scale. The old GameObject is destroyed at once, so Component then returns the
        /// new one.
        /// </summary>
        public void ReplacePrefab()
        {
            var goprefab = Instantiate(this.ReplacerPrefab, this.transform) as GameObject;            
            goprefab.transform.position = this.component.transform.position;
            goprefab.transform.rotation = this.component.transform.rotation;
            goprefab.transform.localScale = this.component.transform.localScale;
            DestroyImmediate(this.component.gameObject);
            this.component = goprefab.GetComponent<GradeComponent>();
        }

        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        public GradeComponent Component { get { return component; } }
    }
}
