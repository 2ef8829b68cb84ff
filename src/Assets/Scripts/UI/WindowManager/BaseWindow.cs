/*
 * Base component for a UI window. It holds the window's id, type, optional own open/hide
 * transitions and passed-in data, and routes closing through WindowManager. In Start it caches the
 * required CanvasGroup, centers and deactivates the object, and registers with WindowManager under
 * windowId. Until then CanvasGroup is null and the manager does not know the window. Hooks are
 * virtual for subclasses, and a window counts as open while its GameObject is active.
 */
using UnityEngine;
using Assets.Scripts.UI.TransitionManager;

namespace Assets.Scripts.UI.WindowManager
{
    [RequireComponent(typeof(CanvasGroup))]
    public class BaseWindow : MonoBehaviour, IWindow
    {
        [SerializeField] protected WindowId windowId;
        [SerializeField] private TypeWindow typeWindow;
        [SerializeField] private bool useWindowTransition;
        [SerializeField] private Transition openTransition = default;
        [SerializeField] private Transition hideTransition = default;
        [SerializeField] private OpenProcess openProcess = default;

        public bool EmptyLock = false;
        public bool CloseOnMissClick = true;

        public TypeWindow TypeWindow { get => typeWindow; }
        public WindowId WindowId => windowId;
        public OpenProcess OpenProcess => openProcess;
        /// <summary>
        /// Returns the data last stored by SetData or UpdateData, or null before either is called.
        /// </summary>
        public BaseWindowData WindowData => pg;
        public Transition OpenTransition => openTransition;
        public Transition HideTransition => hideTransition;
        public CanvasGroup CanvasGroup => canvasGroup;
        public bool IsNoClosePrevious => isNoClosePrevious;

        protected BaseWindowData pg = default;
        private CanvasGroup canvasGroup = default;
        private bool isNoClosePrevious = false;

        public void SetData(BaseWindowData windowData, bool isNoClosePrevious)
        {
            pg = windowData;
            this.isNoClosePrevious = isNoClosePrevious;
        }

        public virtual void UpdateData(BaseWindowData windowData)
        {
            pg = windowData;
        }

        public virtual void Open()
        {
            CreateWindow();
        }

        public virtual void Close()
        {
            // Close passes false and CloseWithResetAll passes true as WindowManager.Close's second
            // argument.
            WindowManager.Instance.Close(windowId, false);
        }

        public void CloseWithResetAll()
        {
            WindowManager.Instance.Close(windowId, true);
        }

        [HideInInspector]
        public virtual void ResetState() { }

        [HideInInspector]
        public void ManagerClose()
        {
            gameObject.SetActive(false);
            // Restores full alpha, which a fade-out leaves at 0, before the Destroy hook runs.
            canvasGroup.alpha = 1;
            Destroy();
        }

        public virtual void Destroy() { }

        [HideInInspector]
        public virtual void BackButtonProcesseor() { }

        public virtual void CreateWindow()
        {
        }

        protected void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
            gameObject.SetActive(false);
            WindowManager.Instance.RegisterWindow(windowId, this);
        }

        public bool UseWindowTransition => useWindowTransition;

        public bool IsOpen()
        {
            return this.gameObject.activeSelf;
        }
    }
}
