/*
 * Tracks the player's resource balances stored in PlayerData, covering plain counters and
 * time-based ones that refill on a cooldown. On construction it adds a zero entry for each
 * configured type in the allowed list that the save lacks, and it subscribes to GameController's
 * update action so time resources tick. Each mutator changes the matching entries, raises
 * OnNeedForceSave with that type's needForceSave config flag, raises OnResourceChanged and
 * invalidates the player data. Lookups search plain resources first and time resources second, and
 * fall back to false, 0 or null.
 */
namespace Assets.Scripts.Game.UserResources {

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ads;
    using GameAnalytics;
    using LitJson;
    using Logic;
    using UnityEngine;
    using Configs.Resource;
    using UserData;
    using Resource = Configs.Resource.Resource;

    public class ResourceController {
        private PlayerData data;
        private ResourcesConfig config;

        /// <summary>
        /// Mutators raise OnResourceChanged on every call, whether or not the count moved, while
        /// the update tick raises it only when a time resource's count changed. OnNeedForceSave
        /// passes the type together with its config flag.
        /// </summary>
        public event Action<TypeResources> OnResourceChanged;
        public event Action<TypeResources, bool> OnNeedForceSave;

        /// <summary>
        /// Only the types in this list get entries created by FillResources.
        /// </summary>
        private List<TypeResources> _resources;


        public ResourceController(List<TypeResources> resources) {
            this._resources = resources;
            this.FillResources();
            GameController.instance.UpdateAction += this.OnGameUpdate;
        }

        /// <summary>
        /// Re-reads playerData and the config on each call. The Contain checks keep it from
        /// duplicating entries, so calling it again only adds types that are missing.
        /// </summary>
        public void FillResources() {
            this.data = GameController.UserData.playerData;
            this.config = GameController.ConfigManager.ResourceConfig;

            for (int i = 0; i < this.config.resources.Count; i++) {
                if (!this.data.ContainResource(this.config.resources[i].type) &&
                    _resources.Contains(this.config.resources[i].type)) {
                    this.data.resources.Add(new ResourceModel() { type = this.config.resources[i].type });
                }
            }

            for (int i = 0; i < this.config.timeResources.Count; i++) {
                if (!this.data.ContainTimeResource(this.config.timeResources[i].type) &&
                    _resources.Contains(this.config.timeResources[i].type)) {
                    // nextTime -1 marks an idle refill timer, and Fill binds the TimeResource
                    // config that Update, Add and Config depend on.
                    TimeResourceModel timeModel = new TimeResourceModel() {
                        type = this.config.timeResources[i].type,
                        nextTime = -1
                    };
                    timeModel.Fill();
                    this.data.timeResources.Add(timeModel);
                }
            }
        }

        /// <summary>
        /// Compares each count before and after Update, so only time resources that actually
        /// refilled raise events and invalidate the data.
        /// </summary>
        private void OnGameUpdate() {
            for (int i = 0; i < this.data.timeResources.Count; i++) {
                int oldCount = this.data.timeResources[i].count;
                this.data.timeResources[i].Update();
                if (oldCount != this.data.timeResources[i].count) {
                    this.OnResourceChanged.SafeInvoke(this.data.timeResources[i].type);
                    this.OnNeedForceSave.SafeInvoke(this.data.timeResources[i].type, this.data.timeResources[i].Config.needForceSave);
                    this.data.Invalidate();
                }
            }
        }

        /// <summary>
        /// Stops at the first match in each list. Use's bool result is not checked, so an
        /// insufficient balance leaves the count unchanged while the events and Invalidate still
        /// happen, and they happen even for a type with no entry.
        /// </summary>
        public void UseResource(UseResource resource) {
            for (int i = 0; i < this.data.resources.Count; i++) {
                if (this.data.resources[i].type == resource.type) {
                    this.data.resources[i].Use(resource.count);
                    // needForceSave comes from this type's config entry and is passed to listeners
                    // as the second event argument.
                    Resource res = GameController.ConfigManager.ResourceConfig.GetResource(resource.type);
                    OnNeedForceSave.SafeInvoke(resource.type, res.needForceSave);
                    break;
                }
            }

            for (int i = 0; i < this.data.timeResources.Count; i++) {
                if (this.data.timeResources[i].type == resource.type) {
                    this.data.timeResources[i].Use(resource.count);
                    TimeResource res = GameController.ConfigManager.ResourceConfig.GetTimeResource(resource.type);
                    OnNeedForceSave.SafeInvoke(resource.type, res.needForceSave);
                    break;
                }
            }

            this.OnResourceChanged.SafeInvoke(resource.type);
            this.data.Invalidate();
        }

        /// <summary>
        /// The first matching entry decides the answer; a type with no entry in either list returns
        /// false.
        /// </summary>
        public bool CanUseResource(UseResource resource) {
            for (int i = 0; i < this.data.resources.Count; i++) {
                if (this.data.resources[i].type == resource.type) {
                    return this.data.resources[i].CanUse(resource.count);
                }
            }

            for (int i = 0; i < this.data.timeResources.Count; i++) {
                if (this.data.timeResources[i].type == resource.type) {
                    return this.data.timeResources[i].CanUse(resource.count);
                }
            }

            return false;
        }

        /// <summary>
        /// Has no break, so every entry of this type in either list gets the amount.
        /// </summary>
        public void AddResource(UseResource resource) {
            for (int i = 0; i < this.data.resources.Count; i++) {
                if (this.data.resources[i].type == resource.type) {
                    this.data.resources[i].Add(resource.count);
                    Resource res = GameController.ConfigManager.ResourceConfig.GetResource(resource.type);
                    OnNeedForceSave.SafeInvoke(resource.type, res.needForceSave);
                }
            }

            for (int i = 0; i < this.data.timeResources.Count; i++) {
                if (this.data.timeResources[i].type == resource.type) {
                    this.data.timeResources[i].Add(resource.count);
                    TimeResource res = GameController.ConfigManager.ResourceConfig.GetTimeResource(resource.type);
                    OnNeedForceSave.SafeInvoke(resource.type, res.needForceSave);
                }
            }

            // For Credits and CoinADS only, an analytics design event named DebugAddResource is
            // also sent, carrying the type and count as strings.
            if (resource.type == TypeResources.Credits || resource.type == TypeResources.CoinADS) {
                GAHelper.Instance.DesignEvent("DebugAddResource", resource.type.ToString(), resource.count.ToString());
            }

            this.OnResourceChanged.SafeInvoke(resource.type);
            this.data.Invalidate();
        }

        /// <summary>
        /// Overwrites the count of every matching entry, with no bounds applied here.
        /// </summary>
        public void SetResource(UseResource resource) {
            for (int i = 0; i < this.data.resources.Count; i++) {
                if (this.data.resources[i].type == resource.type) {
                    this.data.resources[i].Set(resource.count);
                    Resource res = GameController.ConfigManager.ResourceConfig.GetResource(resource.type);
                    OnNeedForceSave.SafeInvoke(resource.type, res.needForceSave);
                }
            }

            for (int i = 0; i < this.data.timeResources.Count; i++) {
                if (this.data.timeResources[i].type == resource.type) {
                    this.data.timeResources[i].Set(resource.count);
                    TimeResource res = GameController.ConfigManager.ResourceConfig.GetTimeResource(resource.type);
                    OnNeedForceSave.SafeInvoke(resource.type, res.needForceSave);
                }
            }

            this.OnResourceChanged.SafeInvoke(resource.type);
            this.data.Invalidate();
        }

        /// <summary>
        /// Unlike the UseResource(UseResource) overload, this one has no break, so every matching
        /// entry is charged.
        /// </summary>
        public void UseResource(TypeResources type, int count) {
            for (int i = 0; i < this.data.resources.Count; i++) {
                if (this.data.resources[i].type == type) {
                    this.data.resources[i].Use(count);
                    Resource res = GameController.ConfigManager.ResourceConfig.GetResource(type);
                    OnNeedForceSave.SafeInvoke(type, res.needForceSave);
                }
            }

            for (int i = 0; i < this.data.timeResources.Count; i++) {
                if (this.data.timeResources[i].type == type) {
                    this.data.timeResources[i].Use(count);
                    TimeResource res = GameController.ConfigManager.ResourceConfig.GetTimeResource(type);
                    OnNeedForceSave.SafeInvoke(type, res.needForceSave);
                }
            }

            this.OnResourceChanged.SafeInvoke(type);
            this.data.Invalidate();
        }

        public bool CanUseResource(TypeResources type, int count) {
            for (int i = 0; i < this.data.resources.Count; i++) {
                if (this.data.resources[i].type == type) {
                    return this.data.resources[i].CanUse(count);
                }
            }

            for (int i = 0; i < this.data.timeResources.Count; i++) {
                if (this.data.timeResources[i].type == type) {
                    return this.data.timeResources[i].CanUse(count);
                }
            }

            return false;
        }

        /// <summary>
        /// Same flow as AddResource(UseResource), except that no analytics event is sent for
        /// Credits or CoinADS.
        /// </summary>
        public void AddResource(TypeResources type, int count) {
            for (int i = 0; i < this.data.resources.Count; i++) {
                if (this.data.resources[i].type == type) {
                    this.data.resources[i].Add(count);
                    Resource res = GameController.ConfigManager.ResourceConfig.GetResource(type);
                    OnNeedForceSave.SafeInvoke(type, res.needForceSave);
                }
            }

            for (int i = 0; i < this.data.timeResources.Count; i++) {
                if (this.data.timeResources[i].type == type) {
                    this.data.timeResources[i].Add(count);
                    TimeResource res = GameController.ConfigManager.ResourceConfig.GetTimeResource(type);
                    OnNeedForceSave.SafeInvoke(type, res.needForceSave);
                }
            }

            this.OnResourceChanged.SafeInvoke(type);
            this.data.Invalidate();
        }

        public void SetResource(TypeResources type, int count) {
            for (int i = 0; i < this.data.resources.Count; i++) {
                if (this.data.resources[i].type == type) {
                    this.data.resources[i].Set(count);
                    Resource res = GameController.ConfigManager.ResourceConfig.GetResource(type);
                    OnNeedForceSave.SafeInvoke(type, res.needForceSave);
                }
            }

            for (int i = 0; i < this.data.timeResources.Count; i++) {
                if (this.data.timeResources[i].type == type) {
                    this.data.timeResources[i].Set(count);
                    TimeResource res = GameController.ConfigManager.ResourceConfig.GetTimeResource(type);
                    OnNeedForceSave.SafeInvoke(type, res.needForceSave);
                }
            }

            this.OnResourceChanged.SafeInvoke(type);
            this.data.Invalidate();
        }

        /// <summary>
        /// A type with no entry reads as 0, the same as an empty balance.
        /// </summary>
        public int GetResource(TypeResources resource) {
            for (int i = 0; i < this.data.resources.Count; i++) {
                if (this.data.resources[i].type == resource) {
                    return this.data.resources[i].count;
                }
            }

            for (int i = 0; i < this.data.timeResources.Count; i++) {
                if (this.data.timeResources[i].type == resource) {
                    return this.data.timeResources[i].count;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns null when no time resource of that type exists.
        /// </summary>
        public TimeResourceModel GetTimeModel(TypeResources resource) {
            return this.data.timeResources.FirstOrDefault(item => item.type == resource);
        }
    }
}
