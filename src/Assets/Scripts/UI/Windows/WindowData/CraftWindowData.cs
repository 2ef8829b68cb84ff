/*
 * Argument naming which custom resource type a craft window opens with. It is set only in the
 * constructor, and subclasses can change it through the protected field.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows.WindowData {
    public class CraftWindowData : BaseWindowData {
        protected CustomResourceType typeWindow;

        public CraftWindowData (CustomResourceType typeWindow) {
            this.typeWindow = typeWindow;
        }

        public CustomResourceType TypeWindow {
            get {
                return typeWindow;
            }
        }
    }
}
