/*
 * Holds one user data container received as a profile response.
 */
using Assets.Scripts.Game.UserData;

namespace Game.Logic
{
    public class ProfileResponse
    {
        public UserDataContainer data;
    }
}
