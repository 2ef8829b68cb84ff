/*
 * Tooltip balloon that lists grade affectors with their matching locks and closes on any UI click
 * or back-button press. Open hides it with alpha 0, spawns one pooled description per affector,
 * and subscribes Close. Update then runs positioning and width checks for a few frames before it
 * reveals the balloon and plays the show animation. Close unsubscribes both handlers and returns
 * the object to the pool.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Locale;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class Balloon : MonoBehaviour
    {
        [SerializeField] private UILocale Title;
        [SerializeField] private Transform affectorsContainer;
        [SerializeField] private GameObject LockUiDescriptionPrefab;
        [SerializeField] private RectTransform balloonRect;
        [SerializeField] private HorizontalLayoutGroup tipGroup;
        [SerializeField] private RectTransform tipRect;

        [SerializeField] private BallonAnimationController showAnimation;
        [SerializeField] private CanvasGroup cGroup;
        private List<OneGradeLock> locks;
        private MaxWidthComponent widthComponent;

        private BallonDirection direction;

        private bool isOpenBubble;

        /// <summary>
        /// Vector2.zero means "not captured yet", so a balloon actually anchored at zero is
        /// recaptured on every call.
        /// </summary>
        private Vector2 startPosition = Vector2.zero;

        void Awake()
        {
            widthComponent = GetComponent<MaxWidthComponent>();
        }

        /// <summary>
        /// Counts the frames spent positioning before the reveal.
        /// </summary>
        int countUpdates;

        void Update()
        {
            if (!isOpenBubble)
            {
                UpdatePosition();
                countUpdates++;
            }
            // Example: frames 1 and 2 run UpdatePosition and CheckWidth. On frame 3, countUpdates
            // reaches 3, so the balloon is revealed and isOpenBubble stops further position
            // updates.
            if (countUpdates < 3 && !isOpenBubble)
                widthComponent.CheckWidth();
            else if (!isOpenBubble)
            {
                cGroup.alpha = 1;
                isOpenBubble = true;
                showAnimation.Play();
            }
        }

        public void Open(string TitleToken, List<IGradeAffector> affectors, List<OneGradeLock> locks,
            BallonDirection direction = BallonDirection.Middle)
        {
            isOpenBubble = false;
            cGroup.alpha = 0;
            this.direction = direction;
            this.locks = locks;
            Title.SetNewToken(TitleToken);

            // Without a prefab, or with null affectors, the balloon shows only its title.
            if (LockUiDescriptionPrefab != null && affectors != null)
            {
                for (int i = 0; i < affectors.Count; i++)
                {
                    GameObject go = ObjectPool.Instantiate(LockUiDescriptionPrefab, Vector3.zero, Quaternion.identity,
                        false);
                    go.GetComponent<LockUiDescription>().Init(affectors[i], GetLock(affectors[i]));
                    widthComponent.AddLayout(go.GetComponent<LayoutElement>());
                    // Each row is parented only after it is initialised and registered with the
                    // width component.
                    go.transform.SetParent(affectorsContainer);
                }
            }

            // Close removes both subscriptions, so each Open is paired with one cleanup.
            GameController.InputController.OnClickUIItems += Close;
            GameController.BackButtonController.OnBackButtonClick += Close;
        }

        OneGradeLock GetLock(IGradeAffector affector)
        {
            if (locks == null)
                return null;
            for (int i = 0; i < locks.Count; i++)
            {
                // A lock matches on both runtime type and ID; the first match wins, and null is
                // returned when none matches.
                if (locks[i].type == affector.GetType() && locks[i].ID == affector.GetID())
                    return locks[i];
            }
            return null;
        }

        void UpdatePosition()
        {
            if (startPosition == Vector2.zero)
                startPosition = balloonRect.anchoredPosition;
            switch (direction)
            {
                case BallonDirection.Middle:
                    tipGroup.padding.right = 0;
                    break;
                case BallonDirection.Right:
                    // For Right, the tip is pulled left by negative padding and the balloon shifts
                    // by half of that. Example: width 300 gives -200 padding and moves the balloon
                    // 100 left of startPosition.x. Middle only resets the padding and leaves the
                    // position as it is.
                    int midlle = -(int) (balloonRect.rect.width - 100);
                    RectOffset newPadding = tipGroup.padding;
                    newPadding.right = midlle;
                    tipGroup.padding = newPadding;
                    Vector2 pos = new Vector2(startPosition.x + midlle / 2, startPosition.y);
                    balloonRect.anchoredPosition = pos;
                    LayoutRebuilder.MarkLayoutForRebuild(tipRect);
                    break;
            }
        }

        void Close()
        {
            GameController.InputController.OnClickUIItems -= Close;
            GameController.BackButtonController.OnBackButtonClick -= Close;
            ObjectPool.Destroy(gameObject);
        }
    }
}
