/*
 * Arguments for choosing between local and cloud user data of a given profile type.
 */
using Assets.Scripts.Game.UserData;
using Assets.Scripts.UI.WindowManager;
using global::UI.Components.SyncProfile;

namespace Assets.Scripts.UI.Windows.WindowData
{
    public class ConfirmAccountData : BaseWindowData
    {
        public ProfileType type;
        public UserDataContainer localData;
        public UserDataContainer cloudData;
    }
}
