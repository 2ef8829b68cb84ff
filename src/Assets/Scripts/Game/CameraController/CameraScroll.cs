/*
 * Turns input events into camera navigation along the view path. Start reads speeds and
 * screen-band sizes from the general settings and subscribes to four input events. Taps inside
 * edge bands and swipe directions become level moves or horizontal swipes. Every handler does
 * nothing while a modal window is open. Update moves the camera toward currentViewPoint only while
 * the auto-scroll flag is set.
 */
namespace Assets.Scripts.Game.CameraController
{
    using Assets.Scripts.Game.Configs;
    using Assets.Scripts.Game.Logic;
    using Logic;
    using UnityEngine;
    public class CameraScroll : MonoBehaviour
    {


        float scrollSpeed;
        float curretnLerpCoef;
        ViewPath currentViewPoint;
        /// <summary>
        /// These are fractions of the screen size that define the edge bands sensitive to taps.
        /// </summary>
        float slideAreaPercent;
        float swipeAreaPercent;
        public void Start()
        {
            scrollSpeed = GameController.ConfigManager.GeneralSettings.scrollSpeed;
            slideAreaPercent = GameController.ConfigManager.GeneralSettings.touchAreaPercentForScroll;
            swipeAreaPercent = GameController.ConfigManager.GeneralSettings.touchAreaPercentForSwipe;
            currentViewPoint = GameController.ViewPathController.GetViewPathByType(GameController.ViewPathController.defaultView);
            GameController.InputController.OnTapVerticalSwipe += TapVerticalSwipe;
            GameController.InputController.OnVerticalSwipe += VerticalSwipe;
            GameController.InputController.OnHorizontalSwipe += HorizontalSwipe;
            GameController.InputController.OnTapHorizontalSwipe += TapHorizontalSwipe;
        }

        void TapVerticalSwipe(Vector3 position)
        {
            if (GameController.ViewPathController.IsVerticalSwipeAvalible() && !Assets.Scripts.UI.WindowManager.WindowManager.Instance.IsOpenModalWindow())
            {
                // With a height of 1000 and a fraction of 0.2, taps at y ≥ 800 move with false and
                // taps at y ≤ 200 move with true. Taps in between are ignored.
                if (position.y >= Screen.height * (1 - slideAreaPercent))
                {
                    GameController.ViewPathController.MoveToNextUnitLevel(false);
                }
                else if (position.y <= Screen.height * slideAreaPercent)
                {
                    GameController.ViewPathController.MoveToNextUnitLevel(true);
                }
            }
        }

        void VerticalSwipe(float destination)
        {
            if (GameController.ViewPathController.IsVerticalSwipeAvalible() && !Assets.Scripts.UI.WindowManager.WindowManager.Instance.IsOpenModalWindow())
            {
                // A zero-length swipe counts as down.
                bool down = destination <= 0 ? true : false;
                GameController.ViewPathController.MoveToNextUnitLevel(down);
            }
        }

        void TapHorizontalSwipe(Vector3 position)
        {
            if (Assets.Scripts.UI.WindowManager.WindowManager.Instance.IsOpenModalWindow()) return;

            // The same band rule applies across the width: the right band swipes with false and
            // the left band with true.
            if (position.x >= Screen.width * (1 - swipeAreaPercent))
            {
                GameController.ViewPathController.Swipe(false);
            }
            else if (position.x <= Screen.width * swipeAreaPercent)
            {
                GameController.ViewPathController.Swipe(true);
            }
        }

        void HorizontalSwipe(float destination)
        {
            if (Assets.Scripts.UI.WindowManager.WindowManager.Instance.IsOpenModalWindow()) return;

            // A zero-length swipe counts as not right.
            bool right = destination > 0 ? true : false;
            GameController.ViewPathController.Swipe(right);
        }


        bool isAutoScrool = false;
        Vector3 lastPostion;
        float startScrollTime;
        float scrollDist;
        void Update()
        {
            if (isAutoScrool)
            {
                // The distance covered grows at scrollSpeed × 10 units per second. For example, a
                // speed of 2 over a scrollDist of 40 reaches t = 1 after 2 seconds, and Lerp
                // clamps any overshoot.
                float lenght = (Time.time - startScrollTime) * scrollSpeed*10;
                float t = lenght / scrollDist;
                this.gameObject.transform.position = Vector3.Lerp(lastPostion, currentViewPoint.gameObject.transform.position, t);
                if (t >= 1.0f)
                {
                    isAutoScrool = false;
                    // Clears the target after arrival, so a new view point must be set before the
                    // flag is raised again.
                    currentViewPoint = null;
                }
            }
        }
    }
}
