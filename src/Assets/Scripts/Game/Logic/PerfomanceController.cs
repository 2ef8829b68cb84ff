/*
 * A lazily created singleton that sorts the device into a MemoryType by system memory, and sets
 * the RenderType from PlayerPrefs or defaults it to HIGH. Once the UI scene has loaded, it hooks
 * into the game's update loop and samples the frame rate for about seven seconds. It then switches
 * the quality level to the band that matches the average, saving that choice for later runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Game.Controlls;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Game.Logic
{
    public class PerfomanceController
    {
        private static PerfomanceController instance;
        public static PerfomanceController Instance
        {
            get
            {
                // The first access builds the instance, which subscribes to
                // GameController.instance, so that object must exist before the first call.
                return instance ?? (instance = new PerfomanceController());
            }
        }

        public MemoryType MemoryType
        {
            get;
            private set;
        }

        public RenderType RenderType
        {
            get;
            private set;
        }

        private Dictionary<RenderType, RenderTypeParams> renderParams = new Dictionary<RenderType, RenderTypeParams>();

        private void OnLoadLocation()
        {
            // Unsubscribes itself, so later UI scene loads do not add Update to UpdateAction a
            // second time.
            GameController.instance.OnUISceneLoadedEvent -= OnLoadLocation;
            GameController.instance.UpdateAction += Update;
        }

        /// <summary>
        /// FPS receives one sample for each 0.33 seconds of accumulated frame time.
        /// </summary>
        private float mesureInterval = 0.33f;
        private List<float> FPS = new List<float>();

        float count;
        float sum = 0;
        private float fpsTimer = 0;
        private void Update()
        {
            // The seven-second window is counted once per instance. After it ends, Update keeps
            // being called but does nothing.
            if (fpsTimer < 7)
            {
                fpsTimer += UnityEngine.Time.deltaTime;

                count ++;
                sum += UnityEngine.Time.deltaTime;
                if (sum >= mesureInterval)
                {
                    // A sample is frames divided by elapsed seconds, so 20 frames over 0.34
                    // seconds gives about 58.8.
                    FPS.Add(count / sum);
                    sum = 0;
                    count = 0;
                }

                if (fpsTimer >= 7)
                {
                    sum = 0;
                    for (int i = 0; i < FPS.Count; i++)
                    {
                        sum += FPS[i];
                    }
                    // Averages the samples. For example, 58, 52 and 40 give 50, which falls in
                    // HIGH's band. The list is never empty here, because the window is far longer
                    // than one interval.
                    SetRenderTypeByFPS(sum / FPS.Count);
                }
            }
        }


        private void SetRenderTypeByFPS(float fps)
        {
            foreach (KeyValuePair<RenderType, RenderTypeParams> type in renderParams)
            {
                // Bands are half-open, min inclusive and max exclusive, so 25 lands in MID and 50
                // in HIGH. The saved pref and the quality level change only when the band differs
                // from the current type.
                if (fps < type.Value.maxFPS && fps >= type.Value.minFPS)
                {
                    if (RenderType != type.Key)
                    {
                        PlayerPrefs.SetInt("RenderType", (int)type.Key);
                        PlayerPrefs.Save();
                        RenderType = type.Key;
                        SetQuality(type.Value.qualityName);
                    }
                    break;
                }
            }
        }

        private void InitRenderTypes()
        {
            renderParams.Add(RenderType.LOW, new RenderTypeParams() { qualityName = "LOW", minFPS = 0, maxFPS = 25 });
            renderParams.Add(RenderType.MID, new RenderTypeParams() { qualityName = "MID", minFPS = 25, maxFPS = 50 });
            renderParams.Add(RenderType.HIGH, new RenderTypeParams() { qualityName = "HIGH", minFPS = 50, maxFPS = int.MaxValue });
        }


        private PerfomanceController()
        {
            // systemMemorySize is reported in megabytes.
            int systemMemory = SystemInfo.systemMemorySize;


            InitRenderTypes();

            if (PlayerPrefs.HasKey("RenderType"))
            {
                 RenderType renderType = (RenderType)PlayerPrefs.GetInt("RenderType");
                 this.RenderType = renderType;
                 // A saved type is applied immediately. The lookup needs one of the three keys
                 // added by InitRenderTypes.
                 SetQuality(renderParams[renderType].qualityName);
            }
            else
            {
                // Without a saved type, HIGH is only recorded and SetQuality is not called, so the
                // quality level stays as it is until the FPS check runs.
                this.RenderType = RenderType.HIGH;
            }

            // Under 1000 MB counts as LOW, under 2000 MB as MID, and anything else as HIGH.
            if (systemMemory < 1000)
            {
                this.MemoryType = MemoryType.LOW;
            }
            else if (systemMemory < 2000)
            {
                this.MemoryType = MemoryType.MID;
            }
            else
            {
                this.MemoryType = MemoryType.HIGH;
            }
            GameController.instance.OnUISceneLoadedEvent += OnLoadLocation;
            
        }

        private void SetQuality(string name)
        {
            // Finds the project quality level by exact name; if no name matches, the current level
            // is left unchanged.
            string[] names = QualitySettings.names;

            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == name)
                {
                    QualitySettings.SetQualityLevel(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Creates the instance ahead of first use; a later access to Instance returns the same
        /// object.
        /// </summary>
        public static void Instansiate()
        {
            if (instance == null)
            {
                instance = new PerfomanceController();
            }
        }

        public void Destroy()
        {
            // Clears only the static reference. The next access to Instance builds a fresh
            // controller that subscribes again, and any Update already added to UpdateAction is
            // not removed here.
            instance = null;
        }

        public bool IsLowDevice()
        {
            return MemoryType == MemoryType.LOW;
        }


    }

    class RenderTypeParams
    {
        public string qualityName;
        public int minFPS;
        public int maxFPS;
    }
}
