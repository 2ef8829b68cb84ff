/*
 * Loads the asset bundles a car needs and runs a callback once all of them are available. Each
 * request becomes a LoadingProcess that lists the bundles not yet loaded, and the manager starts
 * those loads. Every finished bundle is broadcast to all pending processes; afterwards any process
 * whose list is complete is finished and dropped. loadedBundles holds bundles whose load has been
 * requested but has not yet succeeded, so a bundle shared by several processes is requested only
 * once.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs.Craft;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class CarResourceManager
    {
        private List<LoadingProcess> processList;
        private List<string> loadedBundles;

        public CarResourceManager()
        {
            processList = new List<LoadingProcess>();
            loadedBundles = new List<string>();
        }

        public List<string> LoadedBundles
        {
            get { return loadedBundles; }
        }

        public bool CheckBundle(string bundle)
        {
            return GameController.ResourceManager.IsLoadedBundle(bundle);
        }

        public void LoadBundle(string bundle)
        {
            loadedBundles.Add(bundle);
            GameController.ResourceManager.LoadBundle(bundle, LoadingComplete);
        }

        /// <summary>
        /// On success the bundle leaves the in-flight list, and every pending process is told about
        /// it before completion is checked.
        /// </summary>
        private void LoadingComplete(bool result, string bundle)
        {
            if (!result)
            {
                Debug.LogErrorFormat("bundle {0} not loaded", bundle);
                return;
            }

            for (int i = 0; i < loadedBundles.Count; i++)
            {
                if (loadedBundles[i] == bundle)
                {
                    loadedBundles.RemoveAt(i);
                    break;
                }
            }

            for (int i = 0; i < processList.Count; i++)
            {
                processList[i].UpdateLoadedList(bundle);
            }

            CheckProcessList();
        }

        public void CheckProcessList()
        {
            // Removing a finished process shifts the rest down, so i-- makes the loop revisit the
            // same index.
            for (int i = 0; i < processList.Count; i++)
            {
                if (processList[i].CheckProgress())
                {
                    processList[i].CompleteProcess();
                    processList.RemoveAt(i);
                    i--;
                }
            }
        }

        public void ProcessCarResource(DelayLoader carData, Action<DelayLoader> completeProcessing)
        {
            PreloadBundles(carData.data, () => { completeProcessing.SafeInvoke(carData); });
        }

        public void PreloadBundles(OneCar data, Action complete)
        {
            CraftModels craftModel = data.models;
            string detailBundle = GameController.CarBuilder.GetDetailsBundleName(data.tier);
            // When the data has no models, a tier-one detail bundle and default body and wheel
            // names are used, replacing the detail bundle looked up from the tier.
            if (craftModel == null)
            {
                detailBundle = "detailtier1";
                craftModel = new CraftModels()
                {
                    body = "t1carbody1",
                    wheel = "t1wheel1"
                };
            }
            string carModel = craftModel.body;
            LoadingProcess process = new LoadingProcess(this, complete);
            process.AddBundle(detailBundle);
            process.AddBundle(carModel);
            process.AddBundle("universal");

            ExecuteProcess(process);
        }

        void ExecuteProcess(LoadingProcess process)
        {
            // The process is registered before Execute so that it can be found by a completion
            // check started from Execute or by a load that reports back at once.
            processList.Add(process);
            process.Execute();
        }
    }
}
