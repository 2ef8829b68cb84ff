/*
 * Shows a blocking dialog that lasts across scenes, either for a lost connection or for a required
 * update. Show and Hide go through Instance, which creates the component when none exists. Under
 * the connection lock, Update counts retryTime down and then calls Retry, which restarts the timer
 * and asks GameController to check the connection. The button retries at once, or opens the app
 * link under the update lock. Hide does nothing once the update lock is set, so that lock stays
 * for the component's lifetime.
 */
using Assets.Scripts.Game.Locale;
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class LockDialog : MonoBehaviour
    {
        #region Constants

        private const string NO_CONNECTION_TOKEN = "LOCK_DIALOG_NO_CONNECTION";
        private const string UPDATE_TOKEN = "LOCK_DIALOG_UPDATE";
        private const string RETRY_BUTTON_TOKEN = "LOCK_DIALOG_RETRY_BUTTON";
        private const string UPDATE_BUTTON_TOKEN = "LOCK_DIALOG_UPDATE_BUTTON";

        #endregion

        #region Fields

        [SerializeField]
        private GameObject content;
        [SerializeField]
        private UILocale messageLabel;
        [SerializeField]
        private UILocale buttonLabel;

        private static LockDialog _instance;

        private bool isShow;
        private bool isUpdate;
        private float retryTime;

        #endregion

        #region Properties

        /// <summary>
        /// A component created here has no content or labels assigned, so Open only changes state
        /// and logs.
        /// </summary>
        public static LockDialog Instance
        {
            get
            {
                if (_instance == null)
                {
                    var dialog = new GameObject("LockDialog");
                    DontDestroyOnLoad(dialog);
                    _instance = dialog.AddComponent<LockDialog>();
                }
                return _instance;
            }
        }

        public bool IsShow
        {
            get { return isShow; }
        }

        #endregion

        #region Public

        public static void Show(bool isUpdate)
        {
            Instance.Open(isUpdate);
        }

        public static void Hide()
        {
            Instance.Close();
        }

        /// <summary>
        /// Wired to the dialog button. Under the update lock it opens the link, otherwise it
        /// retries and restarts the countdown.
        /// </summary>
        public void ButtonListener()
        {
            if (isUpdate)
            {
                Application.OpenURL(GameController.ConfigManager.SocialConfig.GetUniversalAppLink());
                return;
            }
            Retry();
        }

        #endregion

        #region Private

        /// <summary>
        /// Keeps the first instance, so a later copy does not replace it.
        /// </summary>
        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
        }

        private void Update()
        {
            if (!isShow || isUpdate)
            {
                return;
            }
            retryTime -= Time.deltaTime;
            if (retryTime <= 0f)
            {
                Retry();
            }
        }

        private void Open(bool update)
        {
            // блокировка обновлением важнее блокировки соединением
            isUpdate = isUpdate && isShow || update;
            isShow = true;
            // Each open restarts the countdown to the next automatic retry.
            retryTime = GetRetryInterval();
            if (content != null)
            {
                content.SetActive(true);
            }
            if (messageLabel != null)
            {
                messageLabel.SetNewToken(isUpdate ? UPDATE_TOKEN : NO_CONNECTION_TOKEN);
            }
            if (buttonLabel != null)
            {
                buttonLabel.SetNewToken(isUpdate ? UPDATE_BUTTON_TOKEN : RETRY_BUTTON_TOKEN);
            }
            Debug.Log(isUpdate ? "LockDialog: application update is required" : "LockDialog: no connection");
        }

        private void Close()
        {
            if (isUpdate)
            {
                // соединение вернулось, но версия всё ещё устарела
                return;
            }
            isShow = false;
            if (content != null)
            {
                content.SetActive(false);
            }
        }

        private void Retry()
        {
            retryTime = GetRetryInterval();
            if (GameController.instance != null)
            {
                GameController.instance.CheckConnection();
            }
        }

        private static float GetRetryInterval()
        {
            // Falls back to five seconds while configs are not available.
            return GameController.ConfigManager != null ? GameController.ConfigManager.GeneralSettings.interval : 5f;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        #endregion
    }
}
