/*
 * Tracks one group of bundle loads for CarResourceManager and fires its callback once every listed
 * bundle has been reported loaded. AddBundle fills the list, Execute starts the loads,
 * UpdateLoadedList counts arrivals, and CheckProgress compares the two counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class LoadingProcess 
    {
        private List<string> bundles;
        private CarResourceManager resourceManager;
        private List<string> loadedBundles;
        private Action complete;
        public LoadingProcess(CarResourceManager resourceManager,Action complete)
        {
            bundles = new List<string>();
            loadedBundles = new List<string>();
            this.resourceManager = resourceManager;
            this.complete += complete;
        }
        
        public void AddBundle(string bundle)
        {
            // Bundles that are already loaded are left out. If all of them are loaded, the list is
            // empty and the process completes as soon as Execute runs.
            if (!resourceManager.CheckBundle(bundle))
            {
                bundles.Add(bundle);
            }
        }

        public void Execute()
        {
            for (int i = 0; i < bundles.Count;i++)
            {
                if (resourceManager.CheckBundle(bundles[i]))
                {
                    loadedBundles.Add(bundles[i]);
                }
                else if (! resourceManager.LoadedBundles.Contains(bundles[i]))
                {
                    resourceManager.LoadBundle(bundles[i]);
                }
            }

            if (CheckProgress())
            {
                resourceManager.CheckProcessList();
            }
        }

        public void UpdateLoadedList(string bundle)
        {
            if (bundles.Contains(bundle))
            {
                loadedBundles.Add(bundle);
            }
        }

        public bool CheckProgress()
        {
            return bundles.Count == loadedBundles.Count;
        }

        public void CompleteProcess()
        {
            this.complete.SafeInvoke();
        }
    }
}
