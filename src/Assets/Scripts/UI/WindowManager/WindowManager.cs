/*
 * Keeps a single scene-wide manager that opens and closes registered UI windows. Modal windows sit
 * on a stack with a dim lock layer under the top one, and unmodal windows are only tracked by id.
 * Each open or close is animated through TransitionManager and plays a sound. BlockInput stays
 * true while a show or hide animation runs. Open requests for windows not yet registered are
 * queued and replayed on the first Update, after the game controller is told the UI scene has
 * loaded.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.UI.TransitionManager;
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.WindowManager
{
	public class WindowManager : MonoBehaviour
	{
		#region Fields

		[SerializeField]
		private Canvas parentCanvas;

		[SerializeField]
		private Transform windowContainer;

		private CanvasScaler canvasScaler;

		[SerializeField]
		private Image lockLayer;

		[SerializeField]
		private GameObject tutorialCanvas;

		[SerializeField]
		private TransitionManager.TransitionSettings _transitionSettings;

		private static WindowManager _instance;

		/// <summary>
		/// Windows by id, filled only through RegisterWindow; Open queues ids missing here and
		/// Close throws on them.
		/// </summary>
		private Dictionary<WindowId, BaseWindow> windowCollection;
		/// <summary>
		/// Parallel stacks: SetWindow pushes a window and its data together, so both keep the same
		/// depth and the top data belongs to the top window.
		/// </summary>
		private Stack<BaseWindow> activeWindows;
		private Stack<BaseWindowData> windowData;

		/// <summary>
		/// Ids of unmodal windows that are open; these never touch the modal stacks or the lock
		/// layer.
		/// </summary>
		private List<WindowId> openedUnModalWindows;

		private BaseWindow topWindow;

		/// <summary>
		/// Open requests that arrived before their window was registered, replayed once by Update.
		/// </summary>
		private List<OpenData> openAfterInit;
		private bool isOpenAfterInit;
		/// <summary>
		/// Makes Update call OnUISceneLoaded on the first frame only.
		/// </summary>
		private bool wasInitRised;

        private RectTransform containerRect;

        /// <summary>
        /// Lock layer colour from the inspector, captured in Awake so LockLayer can restore it
        /// after a transparent lock.
        /// </summary>
        private Color lockColor;

		private bool isActiveHideAnimation;

		#endregion

		#region Events

		public event Action<WindowId> OpenWindow;
		public event Action<WindowId> OpenWindowEnd;
		public event Action<WindowId> CloseWindow;
		public event Action<bool> CloseWindowEnd;

		#endregion

		#region properties

		/// <summary>
		/// Set true when an open or close starts and cleared in the animation callbacks, so callers
		/// can ignore input while it is true.
		/// </summary>
		public bool BlockInput { get; private set; }

		#endregion

		#region MonoBehaviour

        private WindowHideController _hideController;

		/// <summary>
		/// A second instance returns before any setup, leaving its collections null, so only the
		/// first instance registered as _instance is usable.
		/// </summary>
		private void Awake()
		{
            if (_instance != null)
            {
                return;
            }

            activeWindows = new Stack<BaseWindow>();
            windowData = new Stack<BaseWindowData>();

            openedUnModalWindows = new List<WindowId>();

            canvasScaler = parentCanvas.GetComponent<CanvasScaler>();

            windowCollection = new Dictionary<WindowId, BaseWindow>();

            lockColor = lockLayer.color;
            // Hides the lock layer at start, with the captured colour.
            LockLayer(false);

            _instance = this;

            openAfterInit = new List<OpenData>();
            isOpenAfterInit = false;

            BlockInput = false;
            containerRect = windowContainer.GetComponent<RectTransform>();

            _hideController = new WindowHideController(this);
		}

		/// <summary>
		/// Clears the static reference only; the registered windows and stacks are kept.
		/// </summary>
		public void Destroy()
		{
			_instance = null;
		}

        public RectTransform ContainerRect
        {
            get
            {
                return containerRect;
            }
        }

		public GameObject TutorialCanvas
		{
			get
			{
				return tutorialCanvas;
			}
		}

		private void Start()
		{
		}

		#endregion

        public RectTransform CanvasTransform()
        {
            return parentCanvas.GetComponent<RectTransform>();
        }

        public BaseWindow TopWindow{
            get{
                return topWindow;
            }
        }

        public static WindowManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Reparents the window under windowContainer, so sibling order there decides draw order;
        /// registering the same id twice throws.
        /// </summary>
        public void RegisterWindow(WindowId winId, BaseWindow window)
        {
            if (!windowCollection.ContainsKey(winId))
            {
                windowCollection.Add(winId, window);
                window.gameObject.transform.SetParent(windowContainer);
            }
            else
            {
                throw new Exception("Window " + winId + " already exist");
            }
        }

        /// <summary>
        /// -1 marks "not computed yet"; the value is cached on first use, so later screen size
        /// changes are not picked up.
        /// </summary>
        float scaleFactor = -1;

        public float GetScaleFactor()
        {
            if (scaleFactor == -1)
            {
                Vector2 referenceResolution = new Vector2(Screen.width, Screen.height);
                var refRes = new Vector2(canvasScaler.referenceResolution.x, canvasScaler.referenceResolution.y);
                float scaleW = Mathf.Log(referenceResolution.x / refRes.x, 2f);
                float scaleH = Mathf.Log(referenceResolution.y / refRes.y, 2f);
                // A Lerp weight of 0 returns scaleW, so only width counts: 2160 wide on a 1080
                // reference gives log2(2) = 1 and a factor of 2^1 = 2.
                float scaleLogWeightedAvg = Mathf.Lerp(scaleW, scaleH, 0f);
                scaleFactor = Mathf.Pow(2f, scaleLogWeightedAvg);
            }

            return scaleFactor;
        }



        public float GetReferenceResolutionX()
        {
            return canvasScaler.referenceResolution.x;
        }

        public float GetReferenceResolutionY()
        {
            return canvasScaler.referenceResolution.y;
        }

        #region Static Methods

        public static void Open(WindowId id, BaseWindowData data = null)
		{
            Instance.Open(new OpenData(id, data));
		}

		public static void Open(WindowId id, BaseWindowData data, bool isReset)
		{
			Instance.Open(new OpenData(id, data, isReset));
		}

		public static void Open(WindowId id, BaseWindowData data, bool isNoHidePrevious, bool isReset)
		{
			Instance.Open(new OpenData(id, data, isNoHidePrevious, isReset));
		}

        public static void OpenWithResetAll(WindowId id, BaseWindowData data)
        {
            Instance.Open(new OpenData(id, data), true);
        }

		#endregion

		/// <summary>
		/// Открывает окно 
		/// </summary>
		/// <param name="data">Параметры открытия окна</param>
		/// <param name="resetAll">true - очистить стек открытых окон</param>
		public void Open(OpenData data, bool resetAll = false)
		{
			// OpenWindow is raised before the id is looked up, even for a window that is not
			// registered yet.
			BlockInput = true;

			if (OpenWindow != null)
			{
				OpenWindow(data.WindowId);
			}

			if (windowCollection.ContainsKey(data.WindowId))
			{

                BaseWindow window = windowCollection[data.WindowId];

                switch (window.TypeWindow)
                {
                    case TypeWindow.Modal:
                        NewOpenWindow(window, data.Data, data.OpenWithReset, data.IsNoClosePrevious, resetAll);
                        break;

                    case TypeWindow.Unmodal:
                        openedUnModalWindows.Add(data.WindowId);
                        window.SetData(data.Data, false);
                        window.Open();
                        // Unmodal windows skip the stack and lock layer; only the show animation's
                        // end clears BlockInput.
                        TransitionManager.TransitionManager.Instance.Animate(true, window, _transitionSettings as TransitionSettings, CompleteShowAnimation);
                        break;
                }
            }
            else
            {
                // Requests with isPushManager set are dropped instead of queued.
                if (!data.isPushManager)
                {
                    openAfterInit.Add(data);
                }
            }
        }

        void Update()
        {
            if (!wasInitRised)
            {
                wasInitRised = true;
                GameController.instance.OnUISceneLoaded();
            }

            if (!isOpenAfterInit)
            {
                // The count is read before the loop, so a request that Open queues again is not
                // revisited here and is removed by the Clear below.
                for (int i = 0, count = openAfterInit.Count; i < count; ++i)
                {
                    Open(openAfterInit[i]);
                }
                openAfterInit.Clear();

                // Queued requests are replayed only on this first pass; later unregistered opens
                // stay in the list.
                isOpenAfterInit = true;
            }
        }

		private void CompleteShowAnimation()
		{
			BlockInput = false;
		}

		/// <summary>
		/// With an empty stack the window is shown at once. Otherwise the current top is handled
		/// first: popped if isResetPrevious, both stacks emptied if isResetAll, then either
		/// destroyed at once (isNoClosePrevious) or hidden with animation before the new window is
		/// pushed and shown. An unpopped previous window stays on the stack below the new one, so
		/// Close can bring it back.
		/// </summary>
		private void NewOpenWindow(BaseWindow window, BaseWindowData data, bool isResetPrevious, bool isNoClosePrevious, bool isResetAll = false)
        {
            _hideController.OpenWindow(window);
            
			if (activeWindows.Count == 0)
			{
				SetWindow(window, data, isNoClosePrevious);

				BlockInput = true;

                SoundsController.instance.PlaySound(SoundEvent.popupShow);

                TransitionManager.TransitionManager.Instance.Animate(true, window, _transitionSettings as TransitionSettings, () =>
                {
					CompleteOpenModalWindow();
				});
			}
			else
			{
				BaseWindow tmpWindow = activeWindows.Peek();
				BaseWindowData tmpData = windowData.Peek();

				// Popping here means the previous window is not reopened when the new one closes.
				if (isResetPrevious)
				{
					tmpWindow = activeWindows.Pop();
					tmpData = windowData.Pop();
				}

                if (isResetAll)
                {
                    activeWindows.Clear();
                    windowData.Clear();
                }

                // Если false, то после закрытия текущего окна - откроем второе
                if (isNoClosePrevious)
                {
                    tmpWindow.Destroy();
                    SetWindow(window, data, isNoClosePrevious);

                    BlockInput = true;

                    SoundsController.instance.PlaySound(SoundEvent.popupShow);

                    TransitionManager.TransitionManager.Instance.Animate(true, window, _transitionSettings as TransitionSettings, () =>
                    {
                        CompleteOpenModalWindow();
                    });
                }
                else
                {
                    SoundsController.instance.PlaySound(SoundEvent.popupHide);
                    _hideController.CloseWindow(tmpWindow);
					// SetWindow runs only in this hide callback, so the new window is pushed and
					// shown after the old one has animated out.
					TransitionManager.TransitionManager.Instance.Animate(false, tmpWindow, _transitionSettings as TransitionSettings, () =>
                    {
						tmpWindow.ManagerClose();

                        SetWindow(window, data, isNoClosePrevious);

						BlockInput = true;

                        SoundsController.instance.PlaySound(SoundEvent.popupShow);

                        TransitionManager.TransitionManager.Instance.Animate(true, window, _transitionSettings as TransitionSettings, () =>
                        {
                            CompleteOpenModalWindow();
                        });
                    });
                }
			}
		}

		/// <summary>
		/// Pushes onto both stacks, opens the window and moves it to the last sibling so it draws
		/// on top, then places the lock layer under it.
		/// </summary>
		private void SetWindow(BaseWindow window, BaseWindowData data, bool isNoClosePrevious)
		{
			activeWindows.Push(window);
			windowData.Push(data);
            window.SetData(data, isNoClosePrevious);


            _hideController.OpenWindow(window);

			window.Open();
			window.transform.SetAsLastSibling();

			// EmptyLock gives a transparent lock that still covers what lies below.
			LockLayer(true, window.EmptyLock);
		}

		private void CompleteOpenModalWindow()
		{
			BlockInput = false;

			if (OpenWindowEnd != null)
			{
				// Peek assumes a window is on the stack when the show animation ends.
				OpenWindowEnd(activeWindows.Peek().WindowId);
			}
		}

        public BaseWindow GetTargetWindow(WindowId windowId)
        {
            return windowCollection[windowId];
        }

        /// <summary>
        /// For a modal id this pops and hides whatever is on top of the stack, not a window looked
        /// up by id; the id only picks the branch and the CloseWindow event. Unknown ids throw.
        /// </summary>
        public void Close(WindowId windowId, bool resetPrevious = false)
		{
			if (windowCollection.ContainsKey(windowId))
			{
				BaseWindow window = windowCollection[windowId];
                _hideController.CloseWindow(window);
                
				if (CloseWindow != null)
				{
					CloseWindow(window.WindowId);
				}

				switch (window.TypeWindow)
				{
					case TypeWindow.Modal:
						// Nothing on the stack means nothing to hide; CloseWindow was still raised
						// above.
						if (activeWindows.Count == 0)
						{
							return;
						}
						
						BaseWindow tmpWindow = activeWindows.Pop();
						BaseWindowData tmpData = windowData.Pop();

						isActiveHideAnimation = true;

						BlockInput = true;

                        SoundsController.instance.PlaySound(SoundEvent.popupHide);

                        TransitionManager.TransitionManager.Instance.Animate(false, tmpWindow, _transitionSettings as TransitionSettings, () =>
						{
							isActiveHideAnimation = false;

							tmpWindow.ManagerClose();
							BlockInput = false;

							if (CloseWindowEnd != null)
							{
								// The argument is true when modal windows remain under the closed
								// one.
								CloseWindowEnd(activeWindows.Count > 0);
							}

							// Closes every window left below, so no earlier window comes back.
							if (resetPrevious)
							{
								while (activeWindows.Count > 0)
								{
                                    BaseWindow w = activeWindows.Pop();
                                    w.ManagerClose();
                                }
								activeWindows.Clear();
								windowData.Clear();
							}

							if (activeWindows.Count > 0)
							{
								// Popped before reopening because NewOpenWindow and SetWindow push
								// it again; without the pop it would sit on the stack twice.
								BaseWindow newWindow = activeWindows.Pop();
								BaseWindowData newData = windowData.Pop();

								// A window opened with IsNoClosePrevious had destroyed the one
								// below, so that one is pushed back by SetWindow with no show
								// animation; otherwise it is reopened by NewOpenWindow with its
								// animation and sound.
								if (!tmpWindow.IsNoClosePrevious)
								{
                                    NewOpenWindow(newWindow, newData, false, false);
                                }
								else
								{
									SetWindow(newWindow, newData, false);
								}

							}
							else
							{
								// The last modal window is gone, so the lock layer is hidden.
								LockLayer(false);
							}
						});
						break;
					case TypeWindow.Unmodal:
						openedUnModalWindows.Remove(windowId);

                        TransitionManager.TransitionManager.Instance.Animate(false, window, _transitionSettings as TransitionSettings, () =>
                        {
                            window.ManagerClose();
                        });

						// Cleared at once, without waiting for the hide animation to end.
						BlockInput = false;
						break;
				}
			}
			else
			{
				throw new Exception("window " + windowId + " not found");
			}
		}

		public bool IsOpenUnmodalWindow(WindowId windowId)
		{
			return openedUnModalWindows.Contains(windowId);
		}

		public BaseWindow GetWindow(WindowId windowId)
		{
			return windowCollection[windowId];
		}

		public bool IsOpenModalWindow()
		{
			return activeWindows.Count > 0;
		}

		public bool IsWindowOpenOnTop(WindowId windowId)
		{
			if (activeWindows.Count == 0)
			{
				return false;
			}
			else
			{
				return activeWindows.Peek().WindowId == windowId;
			}
		}

        /// <summary>
        /// Searches the whole modal stack, so a window covered by another still counts as open.
        /// </summary>
        public bool IsWindowOpen(WindowId windowId)
        {
            var arr = activeWindows.ToArray();
            for (var i = 0; i < arr.Length; i++)
            {
                if (arr[i].WindowId == windowId)
                {
                    return true;
                }
            }

            return false;
        }

		public BaseWindow GetOpenWindow()
		{
			if (activeWindows.Count == 0)
			{
				return null;
			}
			else
			{
				return activeWindows.Peek();
			}
		}
		
		/// <summary>
		/// Places the lock one index below the last child of windowContainer, the window SetWindow
		/// just moved to the end: with 5 children it goes to index 3 under the window at 4.
		/// </summary>
		private void LockLayer(bool @lock, bool empty = false)
		{
			if(empty)
			{
                lockLayer.color = new Color(0, 0, 0, 0);
            }
            else
            {
                lockLayer.color = lockColor;
            }
            lockLayer.gameObject.SetActive(@lock);

			if (@lock)
			{
				lockLayer.transform.SetSiblingIndex(windowContainer.transform.childCount - 2);
			}
		}

		/// <summary>
		/// Only closes the top window when it allows closing on a click outside it; its state is
		/// reset before Close runs.
		/// </summary>
		public void CloseTopWindow()
		{
			if (activeWindows.Count > 0)
			{
				BaseWindow window = activeWindows.Peek();
				
				if (window.CloseOnMissClick)
				{
					window.ResetState();
					Close(window.WindowId);
				}
			}
		}

		/// <summary>
		/// Empties both stacks without closing any window or hiding the lock layer.
		/// </summary>
		public void ClearStack()
		{
			activeWindows.Clear();
			windowData.Clear();
		}

		/// <summary>
		/// Keeps only the top window and the top data; each stack is handled apart, so an empty one
		/// stays empty.
		/// </summary>
		public void ClearStackWithoutTop()
		{
			BaseWindow tmpWindow = null;
			if (activeWindows.Count > 0)
			{
				tmpWindow = activeWindows.Peek();
			}
			activeWindows.Clear();
			
			if (tmpWindow != null)
			{			
				activeWindows.Push(tmpWindow);
			}

			BaseWindowData tmpData = null;
			bool needPush = false;
			if (windowData.Count > 0)
			{
				tmpData = windowData.Peek();
				needPush = true;
			}
			windowData.Clear();
			if (needPush)
			{
				windowData.Push(tmpData);
			}
		}
	}
}
