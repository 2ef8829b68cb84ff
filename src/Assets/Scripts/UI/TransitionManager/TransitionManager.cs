/*
 * Animates UI windows in and out with DOTween. Each call uses either the window's own open/hide
 * transitions or a shared settings asset. Animate dispatches on the transition type to one Apply
 * method. The move variants place the window off screen with GetStartPosition and
 * SetStartPositionTarget, then drive its anchored position through MoveTween. Fade drives the
 * CanvasGroup alpha, scale drives the local scale, and block animates child items. Off-screen
 * offsets are computed once, from the WindowManager canvas, when the lazily created singleton is
 * built, and most paths end by invoking the caller's completion action.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.TransitionManager
{
    public class TransitionManager
    {
        /// <summary>
        /// Created lazily by Instance. Destroy clears it, so the next access builds a new object
        /// and recomputes the canvas-based offsets.
        /// </summary>
        private static TransitionManager _instance;

        /// <summary>
        /// Reference resolution is read from WindowManager once, at construction. Together with a
        /// window's size it gives the off-screen start points.
        /// </summary>
        private float referenceResolutionX;
        private float referenceResolutionY;
        private RectTransform canvasTransform;

        /// <summary>
        /// Half of how far the canvas exceeds the reference resolution on each axis. For a
        /// 1280-wide canvas and a 1080 reference, coeffWidth is (1280 - 1080) * 0.5 = 100. It is
        /// negative when the canvas is smaller than the reference.
        /// </summary>
        private float coeffWidth;
        private float coeffHeight;

        /// <summary>
        /// WindowManager.Instance and its canvas must exist on first access. The values are not
        /// refreshed if the canvas is resized later; they change only after Destroy and a new
        /// Instance.
        /// </summary>
        public TransitionManager()
        {
            referenceResolutionX = WindowManager.WindowManager.Instance.GetReferenceResolutionX();
            referenceResolutionY = WindowManager.WindowManager.Instance.GetReferenceResolutionY();
            canvasTransform = WindowManager.WindowManager.Instance.CanvasTransform();

            coeffWidth = (canvasTransform.rect.size.x - referenceResolutionX) * 0.5f;
            coeffHeight = (canvasTransform.rect.size.y - referenceResolutionY) * 0.5f;
        }
        
        public static TransitionManager Instance {
            get {
                if (_instance == null) {
                    _instance = new TransitionManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Only drops the singleton reference. Tweens already handed to DOTween keep running.
        /// </summary>
        public void Destroy()
        {
            _instance = null;
        }


        /// <summary> show - true - open, false - close </summary>
        public void Animate(bool show, BaseWindow window, TransitionSettings _settings, Action completeAnimation)
        {
            // If UseWindowTransition is set, the window's own OpenTransition/HideTransition are
            // used. Otherwise the shared asset supplies them, so _settings is only read in that
            // case.
            Transition transitions = window.UseWindowTransition ? window.OpenTransition : _settings.OpenTransition;
            if (!show)
                transitions = window.UseWindowTransition ? window.HideTransition : _settings.HideTransition;
                
            // A type not listed here falls to the default branch, which starts nothing and never
            // calls completeAnimation.
            switch (transitions.Type)
            {
                case TypeTransition.Fade:
                    ApplyFadeTransition(show, window, transitions, completeAnimation);
                    break;

                case TypeTransition.Move:
                    ApplyMoveTransition(show, window, transitions, completeAnimation);
                    break;

                case TypeTransition.Scale:
                    ApplyScaleTransition(show, window, transitions, completeAnimation);
                    break;

                case TypeTransition.None:
                    ApplyNoneTransition(show, window, completeAnimation);
                    break;
                
                case TypeTransition.MoveToPoint:
                    ApplyMoveToPointTransition(show, window, transitions, completeAnimation);
                    break;

                case TypeTransition.Block:
                    ApplyBlockTransition(show, window, transitions, completeAnimation);
                    break;
                
                default:
                    break;
            }
        }

        /// <summary>
        /// Brings in a set of child blocks, each scaled and faded by its own curves over its own
        /// time. The window itself is only repositioned, not tweened.
        /// </summary>
        private void ApplyBlockTransition(bool show, BaseWindow window, Transition transition, Action complete)
        {
            RectTransform target = window.GetComponent<RectTransform>();
            float winWidth = target.rect.size.x;
            float winHeight = target.rect.size.y;

            // The start point is computed from the transition direction but is only applied when
            // showing.
            Vector3 startPosition = GetStartPosition(transition.Direction, winWidth, winHeight);

            if (show)
                SetStartPositionTarget(startPosition, window.gameObject);


            var blocks = transition.BlockTransition.AnimateItems;
            if (blocks != null)
            {
                // Every block starts at zero scale and alpha, so it stays invisible until its own
                // tween first updates it.
                for (int i = 0; i < blocks.Count; i++)
                {
                    blocks[i].AnimateTransform.localScale = Vector3.zero;
                    blocks[i].AnimateFadeGroup.alpha = 0;
                }

                for (int i = 0; i<blocks.Count; i++)
                {
                    float animateTime = blocks[i].Time;
                    // Copied so that each lambda captures its own index instead of the shared loop
                    // variable.
                    int index = i;
                    
                    // Tweens a float from 0 to animateTime over animateTime seconds, so the value
                    // equals elapsed seconds. Dividing by animateTime gives 0..1 for the curves;
                    // with Time 0.4, at 0.2 s the curves are sampled at 0.5.
                    DOTween.To(() => 0, time =>
                    {
                        try
                        {
                            float valueNormalize = time / animateTime;
                            float fadeValue = blocks[index].FadeCurve.Evaluate(valueNormalize);
                            float valueX = blocks[index].TransformCurveX.Evaluate(valueNormalize);
                            float valueY = blocks[index].TransformCurveY.Evaluate(valueNormalize);

                            blocks[index].AnimateTransform.localScale = new Vector3(valueX, valueY);

                            blocks[index].AnimateFadeGroup.alpha = fadeValue;

                        }
                        catch (Exception e)
                        {
                            // Logs the stack trace, then rethrows so the tween update still sees
                            // the failure.
                            Debug.LogError(e.StackTrace);
                            throw;
                        }
                       
                    }, animateTime, animateTime).OnComplete(() =>
                    {
                        // Only blocks flagged LastAnimation report completion. With none flagged,
                        // complete is never called; with several, it is called once per flagged
                        // block.
                        if (blocks[index].LastAnimation)
                            complete();
                    });
                }
            }

            // Activated after setup, so the blocks are already zeroed when the window becomes
            // visible.
            if (show)
                window.gameObject.SetActive(true);
        }

        /// <summary>
        /// Like the plain move, except that showing ends at transition.Position instead of the
        /// origin. Hiding returns to the off-screen start point.
        /// </summary>
        private void ApplyMoveToPointTransition(bool show, BaseWindow window, Transition _transition, Action complete)
        {
            Transition transition = _transition;
            RectTransform target = window.GetComponent<RectTransform>();
            float winWidth = target.rect.size.x;
            float winHeight = target.rect.size.y;

            Vector3 startPosition = GetStartPosition(transition.Direction, winWidth, winHeight);
            float positionTargetY = 0;
            float positionTargetX = 0;

            if (show)
            {
                SetStartPositionTarget(startPosition, window.gameObject);
                window.gameObject.SetActive(true);

                positionTargetY += transition.Position.Y;
                positionTargetX += transition.Position.X;
            }
            else
            {
                positionTargetY = startPosition.y;
                positionTargetX = startPosition.x;
            }

            // Read after the start position is applied, so a show tween begins from that
            // off-screen point.
            Vector2 currentPosition = target.anchoredPosition;
            MoveTween(show, target, transition, new Vector2(positionTargetX, positionTargetY), currentPosition, complete);
        }

        /// <summary>
        /// No animation: the window snaps to its parent's origin and is shown or hidden. Completion
        /// is called synchronously, inside Animate.
        /// </summary>
        private void ApplyNoneTransition(bool show, BaseWindow window, Action complete)
        {
            window.transform.localPosition = new Vector3(0, 0, 0f);
            window.gameObject.SetActive(show);
            complete();
        }

        /// <summary>
        /// Showing places the window at transition.Position with alpha 0 and fades to 1. Hiding
        /// fades from the current alpha to 0 in place.
        /// </summary>
        private void ApplyFadeTransition(bool show, BaseWindow window, Transition _transition, Action complete)
        {
            Transition transition = _transition;
            RectTransform target = window.gameObject.GetComponent<RectTransform>();
            float alpha = 0;

            if (show)
            {
                target.anchoredPosition = new Vector2(transition.Position.X, transition.Position.Y);
                window.CanvasGroup.alpha = 0;
                target.gameObject.SetActive(true);
                alpha = 1;
            }

            if (!transition.CustomEase)
            {
                window.CanvasGroup.DOFade(alpha, transition.Time).SetEase(transition.Easing).OnComplete(() => { complete(); });
            }
            else
            {
                // With a custom ease, alpha is taken directly from the EaseX curve at normalized
                // time regardless of the show flag. The curve alone therefore decides whether the
                // window fades in or out.
                DOTween.To(() => 0, (time) =>
                {
                    float valueNormalize = time / transition.Time;
                    float transformValueX = transition.EaseX.Evaluate(valueNormalize);

                    window.CanvasGroup.alpha = transformValueX;
                }, transition.Time, transition.Time).OnComplete(() =>
                {
                    target.pivot = new Vector2(0.5f, 0.5f);
                    target.anchoredPosition = new Vector2(transition.Position.X, transition.Position.Y);

                    complete();
                });
            }
        }

        /// <summary>
        /// Grows or shrinks the window along one axis from an edge, or along both axes from the
        /// center, by moving the pivot to that edge.
        /// </summary>
        private void ApplyScaleTransition(bool show, BaseWindow window, Transition _transition, Action complete)
        {
            Transition transition = _transition;
            RectTransform target = window.GetComponent<RectTransform>();

            float winWidth = target.rect.size.x;
            float winHeight = target.rect.size.y;

            float targetXScale = 1;
            float targetYScale = 1;

            // Moving the pivot to an edge shifts the drawn rect, so the anchored position is moved
            // by half the window size to compensate. For example, Bottom with winHeight 600 sets
            // pivot y to 0 and places the window 300 units lower, keeping its bottom edge where a
            // centered window's bottom edge would be.
            switch (transition.Direction)
            {
                case Direction.Bottom:

                    target.pivot = new Vector2(.5f, 0f);

                    if (show)
                    {
                        target.localScale = new Vector3(1, 0, 1);
                        target.anchoredPosition = new Vector2(transition.Position.X, transition.Position.Y - winHeight * 0.5f);
                    }
                    else
                    {
                        // Hiding offsets from the current position rather than
                        // transition.Position. It leaves localScale alone, so the tween starts
                        // from the shown scale.
                        Vector2 currentPoint = target.anchoredPosition;
                        target.anchoredPosition = new Vector2(currentPoint.x, currentPoint.y - winHeight * 0.5f);
                        targetXScale = 1;
                        targetYScale = 0;
                    }

                    break;

                case Direction.Left:

                    target.pivot = new Vector2(0f, 0.5f);

                    if (show)
                    {
                        target.localScale = new Vector3(0f, 1f, 1f);
                        target.anchoredPosition = new Vector2(transition.Position.X - winWidth * 0.5f, transition.Position.Y);
                    }
                    else
                    {
                        Vector2 currentPoint = target.anchoredPosition;
                        target.anchoredPosition = new Vector2(currentPoint.x - winWidth * 0.5f, currentPoint.y);
                        targetXScale = 0;
                        targetYScale = 1;
                    }

                    break;

                // The center pivot needs no offset. Hiding shrinks both axes to 0.
                case Direction.Center:

                    target.pivot = new Vector2(0.5f, 0.5f);

                    if (show)
                    {
                        target.localScale = new Vector3(0f, 0f, 1f);
                        target.anchoredPosition = new Vector2(transition.Position.X, transition.Position.Y);
                    }
                    else
                    {
                        targetXScale = 0;
                        targetYScale = 0;
                    }

                    break;

                case Direction.Right:

                    target.pivot = new Vector2(1f, 0.5f);

                    if (show)
                    {
                        target.localScale = new Vector3(0f, 1f, 1f);
                        target.anchoredPosition = new Vector2(transition.Position.X + winWidth * 0.5f, transition.Position.Y);
                    }
                    else
                    {
                        Vector2 currentPoint = target.anchoredPosition;
                        target.anchoredPosition = new Vector2(currentPoint.x + winWidth * 0.5f, currentPoint.y);
                        targetXScale = 0;
                        targetYScale = 1;
                    }

                    break;

                case Direction.Top:

                    target.pivot = new Vector2(0.5f, 1f);

                    if (show)
                    {
                        target.localScale = new Vector3(1, 0, 1);
                        target.anchoredPosition = new Vector2(transition.Position.X, transition.Position.Y + winHeight * 0.5f);
                    }
                    else
                    {
                        Vector2 currentPoint = target.anchoredPosition;
                        target.anchoredPosition = new Vector2(currentPoint.x, currentPoint.y + winHeight * 0.5f);
                        targetXScale = 1;
                        targetYScale = 0;
                    }
                    break;

                // Any other direction leaves pivot and position untouched and tweens the scale to
                // 1 on both axes.
                default:
                    break;
            }

            if (show)
                window.gameObject.SetActive(true);

            if (!transition.CustomEase)
            {
                // When the tween ends, the pivot returns to the center and the window to
                // transition.Position, undoing the edge compensation. This also runs after a hide.
                target.DOScale(new Vector3(targetXScale, targetYScale, 1), transition.Time)
                   .SetEase(transition.Easing).OnComplete(() =>
                   {
                       target.pivot = new Vector2(0.5f, 0.5f);
                       target.anchoredPosition = new Vector2(transition.Position.X, transition.Position.Y);
                       complete();
                   });
            }
            else
            {
                // The custom path writes scale straight from the EaseX and EaseY curves, ignoring
                // targetXScale/targetYScale. It uses the same 0..Time driver as the block tweens.
                DOTween.To(() => 0, (time) =>
                {
                    float valueNormalize = time / transition.Time;
                    float transformValueX = transition.EaseX.Evaluate(valueNormalize);
                    float transformValueY = transition.EaseY.Evaluate(valueNormalize);

                    target.localScale = new Vector3(transformValueX, transformValueY);
                }, transition.Time, transition.Time).OnComplete(() =>
                {
                    target.pivot = new Vector2(0.5f, 0.5f);
                    target.anchoredPosition = new Vector2(transition.Position.X, transition.Position.Y);
                    complete();
                });
            }
        }

        /// <summary>
        /// Returns the anchored point just outside the canvas on the given side: half of reference
        /// size plus window size, plus the canvas excess. With canvas 1280, reference 1080 and a
        /// 400-wide window, Left gives -((1080 + 400) * 0.5 + 100) = -840, so a centered window
        /// spans -1040 to -640 and its right edge meets the canvas edge at -640. Center and
        /// unlisted directions return the origin.
        /// </summary>
        private Vector2 GetStartPosition(Direction direction, float winWidth, float winHeight)
        {
            Vector3 startPosition = Vector3.zero;
            switch (direction)
            {
                case Direction.Bottom:
                    startPosition.y = -((referenceResolutionY + winHeight) * 0.5f + coeffHeight);
                    startPosition.x = 0;
                    break;

                case Direction.Left:
                    startPosition.y = 0;
                    startPosition.x = -((referenceResolutionX + winWidth) * 0.5f + coeffWidth);
                    break;

                case Direction.Right:
                    startPosition.y = 0;
                    startPosition.x = (referenceResolutionX + winWidth) * 0.5f + coeffWidth;
                    break;

                case Direction.Top:
                    startPosition.y = (referenceResolutionY + winHeight) * 0.5f + coeffHeight;
                    startPosition.x = 0;
                    break;

                default:
                    break;
            }

            return startPosition;
        }

        /// <summary>
        /// Slides the window in from the off-screen start point to the origin, or out from where it
        /// is to that start point.
        /// </summary>
        private void ApplyMoveTransition(bool show, BaseWindow window, Transition _transition, Action complete)
        {
            Transition transition = _transition;
            RectTransform target = window.GetComponent<RectTransform>();
            float winWidth = target.rect.size.x;
            float winHeight = target.rect.size.y;

            Vector2 startPosition = GetStartPosition(transition.Direction, winWidth, winHeight);

            // Zero targets mean a show ends at the parent's origin.
            float positionTargetY = 0;
            float positionTargetX = 0;

            if (show)
            {
                SetStartPositionTarget(startPosition, window.gameObject);
                window.gameObject.SetActive(true);
            }
            else
            {
                positionTargetY = startPosition.y;
                positionTargetX = startPosition.x;
            }

            Vector2 currentPosition = target.anchoredPosition;
            // Both branches make the same call; MoveTween itself chooses between built-in easing
            // and the curves.
            if (!transition.CustomEase)
            {
                MoveTween(show, target, transition, new Vector2(positionTargetX, positionTargetY), currentPosition, complete);
            }
            else
            {
                MoveTween(show, target, transition, new Vector2(positionTargetX, positionTargetY), currentPosition, complete);
            }
        }

        /// <summary>
        /// Moves the anchored position toward movePosition over transition.Time, either with
        /// DOTween easing or by sampling the EaseX/EaseY curves.
        /// </summary>
        private void MoveTween(bool show, RectTransform targetTransform, Transition transition, Vector2 movePosition, Vector2 currentPosition, Action complete)
        {
            if (!transition.CustomEase)
            {
                // X and Y run as two tweens with equal duration and the same ease. Completion is
                // attached only to the X tween.
                targetTransform.DOAnchorPosX(movePosition.x, transition.Time).SetEase(transition.Easing).OnComplete(() => { complete(); });
                targetTransform.DOAnchorPosY(movePosition.y, transition.Time).SetEase(transition.Easing);
            }
            else
            {
                DOTween.To(() => 0, (time) =>
                {
                    float valueNormalize = time / transition.Time;
                    float transformValueX = transition.EaseX.Evaluate(valueNormalize);
                    float transformValueY = transition.EaseY.Evaluate(valueNormalize);

                    float positionTargetY = 0;
                    float positionTargetX = 0;

                    // When hiding, the curve value scales movePosition, which is added as an
                    // offset to the captured start.
                    if (!show)
                    {
                        positionTargetY = currentPosition.y + movePosition.y * transformValueY;
                        positionTargetX = currentPosition.x + movePosition.x * transformValueX;
                    }
                    else
                    {
                        // Showing blends by the curve value: current * (1 - t) + move * t. Moving
                        // from x = -840 toward 0, t = 0.5 gives -420.
                        positionTargetX = currentPosition.x - currentPosition.x * transformValueX + movePosition.x * transformValueX;
                        positionTargetY = currentPosition.y - currentPosition.y * transformValueY + movePosition.y * transformValueY;
                    }
                    targetTransform.anchoredPosition = new Vector2(positionTargetX, positionTargetY);
                }, transition.Time, transition.Time).OnComplete(() =>
                {
                    complete();
                });
            }
        }

        /// <summary>
        /// Writes localPosition, z included, rather than anchoredPosition.
        /// </summary>
        private void SetStartPositionTarget(Vector3 position, GameObject target)
        {
            target.transform.localPosition = position;
        }
    }
}
