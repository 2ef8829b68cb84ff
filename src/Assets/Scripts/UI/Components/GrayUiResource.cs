/*
 * Draws one resource into both a normal drawer and a gray drawer, keeping the two copies in step.
 */
using Assets.Scripts.Game.UserResources;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public class GrayUiResource : MonoBehaviour
    {
        [SerializeField]
        private ResourceDrawer normalDrawer;
        [SerializeField]
        private ResourceDrawer grayDrawer;

        public void Draw(UseResource resource)
        {
            normalDrawer.Draw(resource);
            grayDrawer.Draw(resource);
        }
    }
}
