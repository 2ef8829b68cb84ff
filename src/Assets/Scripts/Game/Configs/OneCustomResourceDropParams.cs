/*
 * Decides frame by frame whether a custom resource drops while the tap speed stays high enough;
 * each instance keeps its own timers.
 */
using System;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs
{
    public class OneCustomResourceDropParams : GradeDependency
    {
        public      float               targetSpeed;
        public      float               targetSpeedTime;
        public      float               chance;
        public      float               interval;

        [CustomResource]
        public int      ID;

        public  CustomResourceType      type;

        private     float               currentTime;
        private     float               currentInterval;
        private     bool                canGenerate;

        /// <summary>
        /// Call it once per frame, since each call adds Time.deltaTime. Example with targetSpeed 5,
        /// targetSpeedTime 2, interval 0.5 and chance 0.3: after 2 s at speed 5 or more, a roll
        /// happens at once and then about every 0.5 s. Each roll returns true with chance 0.3, and
        /// dropping below 5 resets the wait.
        /// </summary>
        public bool ProceedCurrentSpeed(float tapSpeed)
        {
            if (tapSpeed >= targetSpeed)
            {
                currentTime += UnityEngine.Time.deltaTime;
                if (currentTime >= targetSpeedTime && canGenerate == false)
                {
                    canGenerate = true;
                    currentInterval = 0;
                }

                if (canGenerate)
                {
                    currentInterval -= UnityEngine.Time.deltaTime;
                    if (currentInterval <= 0)
                    {
                        // Adding interval, rather than setting it, keeps any overshoot, so the
                        // rolls stay on the interval grid.
                        currentInterval += interval;
                        var generate = UnityEngine.Random.Range(0.0f, 1.0f);

                        return (generate <= chance);
                    }
                }
            }
            else
            {
                canGenerate = false;
                currentTime = 0;
            }

            return false;
        }
    }
}
