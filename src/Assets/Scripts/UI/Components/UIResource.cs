/*
 * Resource drawer whose Init overloads just draw a UseResource, or a type with a count.
 */
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.UI.Components
{
    public class UIResource : ResourceDrawer
    {
        public void Init(UseResource resource)
        {
            Draw(resource);
        }

        public void Init(TypeResources type, int count)
        {
            Draw(type, count);
        }
    }
}
