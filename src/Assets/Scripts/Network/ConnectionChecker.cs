/*
 * Checks whether the server is reachable by fetching a configured URL at intervals, and shows or
 * hides a lock dialog to match. Init hooks OnUpdate into the game controller's update action and
 * asks the controller to run the first check. CheckConnection is a coroutine that polls the
 * request once per second and treats a timeout or any error as a disconnect. The _isCheckProcess
 * flag holds the interval timer still while a check is running. Only a successful check clears
 * that flag and resets the timer, so the periodic countdown runs only between successful checks.
 */
using System;
using System.Collections;
using Assets.Scripts.Game.Logic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Network
{
    public class ConnectionChecker
    {
        private bool _isConnected;
        private string _connectionUrl;

        private bool _isCheckProcess;
        private float currentTimeInterval;

        public event System.Action OnDisconnected;
        public event System.Action OnConnected;

        public bool IsConnected { get { return _isConnected; } }

        public ConnectionChecker()
        {
            var connectionHost = "http://";
            // The URL is built once, at construction, from the general settings, with a plain http
            // prefix in front.
            _connectionUrl = connectionHost + GameController.ConfigManager.GeneralSettings.checkConnectionUrl;
            // Subscribing the internal listeners here means every check outcome drives the lock
            // dialog, whatever other subscribers are attached.
            OnDisconnected += OnDisconnectedListener;
            OnConnected += OnConnectedListener;
        }

        public void Init()
        {
            // Set before the first check so that OnUpdate does not start its own countdown while
            // that check is running.
            _isCheckProcess = true;
            GameController.instance.UpdateAction += OnUpdate;
            GameController.instance.CheckConnection();
        }
        void OnConnectedListener()
        {
            currentTimeInterval = 0f;
            _isCheckProcess = false;
            if (LockDialog.Instance.IsShow)
            {
                LockDialog.Hide();
            }
        }
        void OnDisconnectedListener()
        {
            if (!LockDialog.Instance.IsShow)
            {
                LockDialog.Show(false);
            }
        }

        void OnUpdate()
        {
            if (_isCheckProcess)
                return;
            currentTimeInterval += Time.deltaTime;
            // For example, with an interval of 30 at 60 frames per second, about 1800 frames
            // accumulate before the next check starts.
            if (currentTimeInterval >= GameController.ConfigManager.GeneralSettings.interval)
            {
                _isCheckProcess = true;
                GameController.instance.CheckConnection();
            }
        }

        public IEnumerator CheckConnection()
        {
            WWW www = new WWW(_connectionUrl);
            // timeOut counts polls, not measured time: requestTime rises by one per loop and each
            // loop waits one second, so a request still pending at the 11th poll (about ten
            // seconds) is abandoned.
            float timeOut = 10f;
            float requestTime = 0f;
            while (!www.isDone)
            {
                requestTime++;
                if (requestTime > timeOut)
                {
                    _isConnected = false;
                    OnDisconnected.SafeInvoke();
                    www.Dispose();
                    yield break;
                }
                yield return new WaitForSeconds(1f);
            }

            // A finished request with any error text counts as a disconnect; a null or empty error
            // counts as connected, whatever the response body holds.
            string s = www.error;
            if (!string.IsNullOrEmpty(s))
            {
                _isConnected = false;
                OnDisconnected.SafeInvoke();
                www.Dispose();
                yield break;
            }
            _isConnected = true;
            OnConnected.SafeInvoke();
            www.Dispose();
        }
    }
}
