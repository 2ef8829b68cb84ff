/*
 * Holds one resource balance with guarded use and add operations, plus a timed variant that
 * refills by config-defined steps each cooldown up to a maximum. TimeResourceModel needs Fill to
 * bind its TimeResource config before Update, Add, GetTime or the checks run, and a nextTime of -1
 * means no refill timer is running. UseResource is the type-and-amount pair passed to the resource
 * controller.
 */
namespace Assets.Scripts.Game.UserResources {
    using LitJson;
    using UnityEngine;
    using Configs.Resource;
    using Logic;
    using Ads;
    using GameAnalytics;

    public class ResourceModel : IResource {
        public int count;
        public TypeResources type;

        public ResourceModel() { }

        public bool Use() {
            if (this.count > 0) {
                this.count--;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Subtracts only when the result stays at or above zero; otherwise the count is unchanged
        /// and false is returned.
        /// </summary>
        public bool Use(int count) {
            if (this.count - count >= 0) {
                this.count = this.count - count;
                return true;
            }
            return false;
        }

        public void Add() {
            this.count++;
        }

        /// <summary>
        /// A negative sum, as when the addition wraps past int.MaxValue, sets the count to
        /// 2147483646 and sends a RESOURCE_OVERCAP analytics event.
        /// </summary>
        public void Add(int count) {
            int res = this.count + count;
            if (res < 0) {
                this.count = 2147483646;
                GAHelper.Instance.DesignEvent("RESOURCE_OVERCAP", type.ToString());
            }
            else {
                this.count += count;
            }
        }

        public bool CanUse() {
            return count > 0;
        }

        public bool CanUse(int count) {
            return this.count - count >= 0;
        }

        public void Set(int count) {
            this.count = count;
        }
    }

    public class TimeResourceModel : ResourceModel, IResource, ITimeResource {
        public int nextTime;

        [JsonIgnore]
        private TimeResource config;

        public TimeResourceModel() { }

        /// <summary>
        /// Example: cooldown 300, additionalCount 1 and 650 seconds elapsed add 2, then the count
        /// is clamped to maxCount and nextTime is reset to now, so the extra 50 seconds are
        /// dropped. Once the count reaches the maximum, nextTime goes back to -1.
        /// </summary>
        public void Update() {
            if (this.count < this.config.maxCount) {
                if (this.nextTime == -1) {
                    this.nextTime = GameController.CurrentUnixTime;
                }
                if (GameController.CurrentUnixTime - this.nextTime >= this.config.cooldown) {
                    int addCount = (GameController.CurrentUnixTime - this.nextTime) / this.config.cooldown;
                    addCount *= this.config.additionalCount;
                    if (addCount > 0) {
                        this.count += addCount;
                        this.count = Mathf.Clamp(this.count, 0, this.config.maxCount);
                        if (this.count < this.config.maxCount) {
                            this.nextTime = GameController.CurrentUnixTime;
                        }
                    }
                }
            }
            else {
                this.nextTime = -1;
            }
        }

        public void Fill() {
            this.config = GameController.ConfigManager.ResourceConfig.GetTimeResource(this.type);
        }

        public int GetTime() {
            int time = this.nextTime + this.config.cooldown - GameController.CurrentUnixTime;
            return time;
        }

        /// <summary>
        /// Example: count 2, toCount 5, 100 seconds left on the current cooldown and a cooldown of
        /// 300 give 100 + 2 × 300 = 700.
        /// </summary>
        public int GetTimeToCount(int toCount) {
            int time = this.nextTime + this.config.cooldown - GameController.CurrentUnixTime;
            if (toCount - this.count > 1) {
                time += (toCount - this.count - 1) * this.config.cooldown;
            }
            return time;
        }

        /// <summary>
        /// This hides the base Add(int) instead of overriding it, so which one runs depends on the
        /// static type of the reference. This version clamps to 0..maxCount unless the config
        /// allows overcap.
        /// </summary>
        public void Add(int count) {
            this.count += count;
            if (!this.config.overcap) {
                this.count = Mathf.Clamp(this.count, 0, this.config.maxCount);
            }
        }

        [JsonIgnore]
        public TimeResource Config {
            get {
                return this.config;
            }
        }

        public bool IsOverCap() {
            if (this.config.overcap) {
                return this.count > this.config.maxCount;
            }
            return false;
        }

        public bool IsFull() {
            return this.count >= this.config.maxCount;
        }
    }

    public class UseResource {
        public TypeResources type;
        public int count;

        public UseResource() { }

        public UseResource(UseResource award) {
            this.type = award.type;
            this.count = award.count;
        }
    }
}
