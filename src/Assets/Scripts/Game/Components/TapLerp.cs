/*
 * Smooths a changing tap count. After a new value is assigned, CurrentTapCount moves linearly from
 * the value shown before to the new one over lerpTime (0.5 s). Update must be called every frame
 * to advance the timer.
 */
namespace Assets.Scripts.Game.Components
{
    using UnityEngine;
    public class TapLerp
    {
        private float curTapCount = 0f;
        private float lastTapCount = 0f;
        private float timeSpeedChanged = 0f;
        private float lerpTime = 0.5f;

        public float CurrentTapCount
        {
            get
            {
                if (timeSpeedChanged >= lerpTime)
                {
                    return curTapCount;
                }
                else
                {
                    float lerpKoef = Mathf.Clamp(timeSpeedChanged / lerpTime, 0, 1);
                    return Mathf.Lerp(lastTapCount, curTapCount, lerpKoef);
                }
            }

            set
            {
                // Takes the value shown right now as the new starting point, so a change in
                // mid-transition continues from there without a jump. Example: moving from 0 to
                // 10, a read at 0.25 s gives 5; setting 20 at that moment glides from 5 to 20.
                if (timeSpeedChanged >= lerpTime)
                {
                    lastTapCount = curTapCount;
                }
                else
                {
                    float currentLerpKoef = Mathf.Clamp(timeSpeedChanged / lerpTime, 0, 1);
                    lastTapCount = Mathf.Lerp(lastTapCount, curTapCount, currentLerpKoef);
                }

                if (Mathf.Abs(curTapCount - value) > 0.01f) //new values
                {
                    curTapCount = value;
                    timeSpeedChanged = 0;
                }
            }
        }

        public void Update()
        {
            if (timeSpeedChanged < lerpTime)
            {
                timeSpeedChanged += Time.deltaTime;

                if (timeSpeedChanged > lerpTime)
                {
                    timeSpeedChanged = lerpTime;
                }
            }
        }
    }
}
