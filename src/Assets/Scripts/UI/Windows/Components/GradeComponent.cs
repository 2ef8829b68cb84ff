/*
 * Shows the upgrade control for the next grade level: a grade button when every lock of that grade
 * is satisfied, a lock button plus info image otherwise, a max-level panel when no higher grade
 * exists, or a coming-soon stub. FillButtonState is the entry point: it resolves the next grade,
 * toggles those objects and draws its price. After that, CheckResourceChanged redraws the price
 * while the component is enabled, and OnSomethingGrade recomputes the lock state when
 * GradeController raises its static state-changed event. Because each instance both listens to
 * that event and can raise it from FillButtonState, filling one component also refreshes the lock
 * state of the others.
 */
using System;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.Game.UserResources;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class GradeComponent : MonoBehaviour
    {
        [SerializeField] private UniversalResourceDrawer gradeResource;
        [SerializeField] private UniversalResourceDrawer lockResource;
        [SerializeField] private GameObject maxLevelPanel;
        [SerializeField] private Button gradeButton;
        [SerializeField] private GameObject lockButton;
        [SerializeField] private GameObject lockInfoImage;
        [SerializeField] private GameObject ComingSoonButton;
        [SerializeField] private UILocale comingSoonLocale;
        [SerializeField] private BallonDirection direction;

        public event Action OnGradeButtonClick;

        /// <summary>
        /// Grade one level above the current one. It is null before the first fill and at max
        /// level, and both event handlers return early while it is null.
        /// </summary>
        private OneGrade nextGrade;
        /// <summary>
        /// Set only by SetComingSoonState and not reset here; while true, the lock and coming-soon
        /// clicks open the coming-soon balloon.
        /// </summary>
        private bool isStub;
        /// <summary>
        /// -1 means no fill has happened yet, so the first FillButtonState call does not raise the
        /// shared state-change event.
        /// </summary>
        private int currentGrade = -1;
        /// <summary>
        /// When true, the price keeps its resource type but is drawn with a count of 0.
        /// </summary>
        private bool isFree;
        
        private void Awake()
        {
            // Subscribed in Awake rather than OnEnable, so inactive components still receive
            // lock-state updates until destroyed.
            GradeController.GradeComponentStateChanged += OnSomethingGrade;
        }

        private void OnDestroy()
        {
            GradeController.GradeComponentStateChanged -= OnSomethingGrade;
        }

        /// <summary>
        /// Repeats the lock toggle from FillButtonState using the stored nextGrade, so the buttons
        /// react when another component changes grades.
        /// </summary>
        private void OnSomethingGrade()
        {
            if (nextGrade == null)
            {
                return;
            }

            if (!GradeController.IsUnlockAll(nextGrade.locks))
            {
                gradeButton.gameObject.SetActive(false);
                lockButton.SetActive(true);
                lockInfoImage.SetActive(true);
            }
            else
            {
                gradeButton.gameObject.SetActive(true);
                lockButton.SetActive(false);
                lockInfoImage.SetActive(false);
            }
        }

        /// <summary>
        /// Example: with GetMaxGrade() 5 and currentGrade 5, only the max panel stays visible and
        /// the event is raised. With currentGrade 2, grade 3 is looked up, the buttons are toggled
        /// by its locks, and its price is drawn.
        /// </summary>
        public void FillButtonState<T>(GradeList<T> grades, int currentGrade, bool isFree = false) where T : OneGrade
        {
            this.isFree = isFree;
            // The coming-soon button is hidden on every fill, but isStub keeps its value.
            if (ComingSoonButton != null) ComingSoonButton.SetActive(false);
            nextGrade = null;
            if (grades.GetMaxGrade() <= currentGrade)
            {
                if (maxLevelPanel != null)
                {
                    maxLevelPanel.SetActive(true);
                }

                gradeButton.gameObject.SetActive(false);
                lockButton.SetActive(false);
                lockInfoImage.SetActive(false);

                // At max level the event is raised on every call, unlike the level-change check
                // further down.
                GradeController.OnGradeComponentStateChanged();
                return;
            }

            if (maxLevelPanel != null)
            {
                maxLevelPanel.SetActive(false);
            }

            // Default visible state, which the lock check below may override.
            gradeButton.gameObject.SetActive(true);
            lockButton.SetActive(false);
            lockInfoImage.SetActive(false);

            nextGrade = grades.GetByGradeLevel(currentGrade + 1);

            if (!GradeController.IsUnlockAll(nextGrade.locks))
            {
                gradeButton.gameObject.SetActive(false);
                lockButton.SetActive(true);
                lockInfoImage.SetActive(true);
            }
            else
            {
                gradeButton.gameObject.SetActive(true);
                lockButton.SetActive(false);
                lockInfoImage.SetActive(false);
            }

            if (nextGrade != null)
            {
                // Passing the price's own type satisfies the type comparison in
                // CheckResourceChanged, forcing an immediate price redraw.
                CheckResourceChanged(nextGrade.gradePrice.type);
            }

            // Raises the shared event only on a real change after an earlier fill: -1→2 is silent,
            // 2→3 raises it, and 3→3 is silent.
            if (this.currentGrade != currentGrade)
            {
                if (this.currentGrade != -1)
                {
                    GradeController.OnGradeComponentStateChanged();
                }

                this.currentGrade = currentGrade;
            }
        }

        private void OnEnable()
        {
            // Price updates arrive only while the component is enabled.
            Game.Logic.GameController.ResourceController.OnResourceChanged += CheckResourceChanged;
        }

        private void OnDisable()
        {
            Game.Logic.GameController.ResourceController.OnResourceChanged -= CheckResourceChanged;
        }

        private void CheckResourceChanged(TypeResources typeResource)
        {
            if (nextGrade == null)
            {
                return;
            }

            // Changes to other resource types leave the drawn price untouched.
            if (typeResource == nextGrade.gradePrice.type)
            {
                var price = new UseResource()
                    {count = isFree ? 0 : nextGrade.gradePrice.count, type = nextGrade.gradePrice.type};

                if (gradeResource != null)
                {
                    gradeResource.Init(price);
                }

                if (lockResource != null)
                {
                    lockResource.Init(price);
                }
            }
        }

        public void OnButtonClick()
        {
            // The sound plays before any listener runs.
            SoundsController.instance.PlaySound(SoundEvent.upgrade);

            OnGradeButtonClick.SafeInvoke();
        }

        public void LockButtonClick()
        {
            // The stub state takes precedence over the lock list, and both balloons anchor to the
            // lock info image.
            if (isStub)
            {
                BalloonManager.Open(lockInfoImage.GetComponent<RectTransform>(), "COMING_SOON", null, null, direction);
            }
            else if (nextGrade != null)
            {
                BalloonManager.Open(lockInfoImage.GetComponent<RectTransform>(), "YOU_NEED_TO_UPGRADE",
                    GradeController.GetAllLocks(nextGrade.locks), nextGrade.locks, direction);
            }
        }
        
        public void ComingSoonClick()
        {
            if (isStub)
            {
                BalloonManager.Open(lockInfoImage.GetComponent<RectTransform>(), "COMING_SOON", null, null, direction);
            }
        }
        
        public void MaxButtonClick()
        {
            Game.Logic.GameController.instance.ShowNotification("NOTIFICATION_MAX_GRADE");
        }

        public void InitTutorial(string id)
        {
            var targetButton = gradeButton.gameObject.AddComponent<TutorTargetButton>();
            targetButton.ID = id;
            targetButton.elem = gradeButton.GetComponent<RectTransform>();
            targetButton.Init();
        }

        /// <summary>
        /// The count goes into the coming-soon text parameters. Without a ComingSoonButton the
        /// method returns at once, and isStub stays false.
        /// </summary>
        public void SetComingSoonState(int count)
        {
            if (ComingSoonButton == null) return;
            gradeButton.gameObject.SetActive(false);
            lockButton.SetActive(false);
            ComingSoonButton.SetActive(true);
            comingSoonLocale.SetParams(count);
            lockInfoImage.SetActive(true);
            isStub = true;
        }

    }
}
