/*
 * Builds one manager row per configured manager when the window wakes, and keeps those rows in a
 * list for its whole life. It listens to the manager controller's state-change event and refreshes
 * every row whenever that event fires. Opening the window logs an analytics event and refreshes
 * every row again. The back button closes the window.
 */
using System.Collections.Generic;
using static Assets.Scripts.Game.Logic.GameController;
using Assets.Scripts.GameAnalytics;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.WindowManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    class ManagersWindow : BaseWindow
    {
        [SerializeField] private OneManagerPrefab oneManagerWindow;
        [SerializeField] private VerticalLayoutGroup grid;

        /// <summary>
        /// Filled once by FillData in configuration order. RefreshData walks this list, so only
        /// rows created there are ever refreshed.
        /// </summary>
        private List<OneManagerPrefab> managerPrefabs = new List<OneManagerPrefab>();
        
        private void Awake()
        {
            // Rows are created before the handler is attached, so the first change callback always
            // finds the rows in place.
            FillData();
            ManagerController.OnCurrentManagerStateChanged += OnManagersChangedCallback;
        }

        private void OnDestroy()
        {
            // Detaches the handler that Awake attached, so the controller's event no longer calls
            // into a destroyed window.
            ManagerController.OnCurrentManagerStateChanged -= OnManagersChangedCallback;
        }

        private void OnManagersChangedCallback()
        {
            RefreshData();
        }

        public override void CreateWindow()
        {
            GAHelper.Instance.DesignEvent(new[] { "ManagersOpened" });
            RefreshData();
        }

        private void RefreshData()
        {
            // Refreshes each row in list order. If the config has no managers, the list is empty
            // and nothing happens.
            for (var i = 0; i < managerPrefabs.Count; i++)
            {
                managerPrefabs[i].RefreshData();
            }
        }

        private void FillData()
        {
            var config = Game.Logic.GameController.ConfigManager.ManagersConfig;

            for (int i = 0; i < config.managers.Count; i++)
            {
                var item = Instantiate(oneManagerWindow.gameObject).GetComponent<OneManagerPrefab>();
                item.transform.SetParent(grid.transform);
                // Each row gets its manager's ID and its position in the config list.
                item.Init(config.managers[i].ID, i);
                managerPrefabs.Add(item);			
            }
        }
        
        public override void BackButtonProcesseor()
        {
            Close();
        }
    }
}
