/*
 * Shows one variant of each car part by toggling child objects. The indices come from a
 * CraftPlaceholder, and the craft animation object can be shown or hidden.
 */
using UnityEngine;

namespace Assets.Scripts.Game.CarKit
{
    public class CarKit : MonoBehaviour
    {
        [SerializeField] private GameObject[] bodies;
        [SerializeField] private GameObject[] engines;

        [SerializeField] private GameObject[] wheelAnchor;
        [SerializeField] private GameObject[] wheelAnchor1;
        [SerializeField] private GameObject[] wheelAnchorMirrorX;
        [SerializeField] private GameObject[] wheelAnchorMirrorX1;
        
        [SerializeField] private Animator _craftAnimator;

        public void Draw(CraftPlaceholder placeholder)
        {
            EnableElement(bodies, placeholder.bodyId);
            EnableElement(engines, placeholder.engineId);

            // The same wheelId selects the variant in all four wheel anchor arrays.
            EnableElement(wheelAnchor, placeholder.wheelId);
            EnableElement(wheelAnchor1, placeholder.wheelId);
            EnableElement(wheelAnchorMirrorX, placeholder.wheelId);
            EnableElement(wheelAnchorMirrorX1, placeholder.wheelId);
        }
        
        private void EnableElement(GameObject[] objList, int index)
        {
            // Only the object at the given index is active; for example, index 1 of 3 activates
            // only the second. An index out of range hides them all.
            for (int i = 0; i < objList.Length; i++)
            {
                objList[i].SetActive(i == index);
            }
        }

        public void ShowCraftAnimation()
        {
            _craftAnimator.gameObject.SetActive(true);
        }

        public void HideCraftAnimation()
        {
            // Unity's null check also covers a destroyed animator, so hiding is skipped in that
            // case.
            if (_craftAnimator != null && _craftAnimator.gameObject != null)
            {
                _craftAnimator.gameObject.SetActive(false);
            }
        }
    }
}
