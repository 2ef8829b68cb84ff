/*
 * Arguments carrying the cloud user data for the account sync window.
 */
using Assets.Scripts.Game.UserData;
using Assets.Scripts.UI.WindowManager;

namespace Assets.Scripts.UI.Windows.WindowData
{
    public class SyncAccountData : BaseWindowData
    {
        public UserDataContainer cloudData;
    }
}
