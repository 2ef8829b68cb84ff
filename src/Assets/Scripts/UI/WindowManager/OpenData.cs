/*
 * Immutable request to open a window: the target WindowId, optional data, whether to open with
 * reset, and whether to keep the previous window open. The three constructors differ only in which
 * flags they accept. Omitted flags are false, and data defaults to null in the shortest one.
 * isPushManager is the only public mutable field and defaults to false.
 */
namespace Assets.Scripts.UI.WindowManager
{
    public class OpenData
    {
        private BaseWindowData data;
        private WindowId windowId;
        private bool openWithReset;
        private bool isNoClosePrevious;

        public bool isPushManager = false;
        public OpenData(WindowId windowId, BaseWindowData data = null)
        {
            this.data = data;
            this.windowId = windowId;
            this.openWithReset = false;
            this.isNoClosePrevious = false;
        }
        public OpenData(WindowId windowId, BaseWindowData data, bool openWithReset)
        {
            this.data = data;
            this.windowId = windowId;
            this.openWithReset = openWithReset;
            this.isNoClosePrevious = false;
        }

        public OpenData(WindowId windowId, BaseWindowData data, bool isNoClosePrevious, bool openWithReset)
        {
            this.data = data;
            this.windowId = windowId;
            this.isNoClosePrevious = isNoClosePrevious;
            this.openWithReset = openWithReset;
        }

        public BaseWindowData Data => data;

        public WindowId WindowId => windowId;

        public bool OpenWithReset => openWithReset;

        public bool IsNoClosePrevious => isNoClosePrevious;
    }
}
