/*
 * Pings the server through ProfileNetwork at an interval while beating is started. Time builds up
 * only while no ping is pending. A success or an error resets the timer, while a not-valid reply
 * shows the sync dialog and stops beating.
 */
using Assets.Scripts.Game.Logic;

namespace Assets.Scripts.Game.ProfileSync
{
	public class HeartBeatProfile
    {
        ProfileNetwork _network;

        bool isStartBeat;
        bool isSendRequest;

        public HeartBeatProfile(ProfileNetwork network)
        {
            _network = network;
            _network.OnPingSuccess += OnPingSuccess;
            _network.OnPingNotValid += OnPingNotValid;
            _network.OnRequestError += OnPingError;
			isStartBeat = false;
            GameController.instance.UpdateAction += OnUpdateAction;
        }

        private float currentTime;

        /// <summary>
        /// A positive interval sent by the version server overrides the configured one.
        /// </summary>
        private void OnUpdateAction()
        {
            if (!isStartBeat)
                return;

            if (isSendRequest)
                return;

            currentTime += UnityEngine.Time.deltaTime;

            float interval = GameController.ConfigManager.GeneralSettings.heartInterval;
            if (GameController.VersionController.heartInterval > 0)
                interval = GameController.VersionController.heartInterval;

            // Only one ping at a time: isSendRequest stops counting until a reply handler clears
            // it.
            if (currentTime >= interval)
            {
                isSendRequest = true;
				_network.Ping();
            }
        }

        /// <summary>
        /// currentTime is not reset, so StartBeat continues from the time already counted.
        /// </summary>
        public void StopBeat()
        {
            isStartBeat = false;
        }

        public void StartBeat()
        {
            isStartBeat = true;
            isSendRequest = false;
        }

        /// <summary>
        /// Leaves isSendRequest set; only StartBeat clears it.
        /// </summary>
        private void OnPingNotValid()
        {
            GameController.instance.TryShowSyncDialog();
            isStartBeat = false;
        }

        private void OnPingError(string errorMessage)
        {
            currentTime = 0;
            isSendRequest = false;
        }

        private void OnPingSuccess()
        {
            currentTime = 0;
            isSendRequest = false;
        }
    }
}
