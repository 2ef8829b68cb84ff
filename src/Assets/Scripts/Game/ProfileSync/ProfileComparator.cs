/*
 * Checks a saved profile container against version 4, a given version and a user ID, so callers
 * can accept, reject or migrate it.
 */
using Assets.Scripts.Game.UserData;

namespace Assets.Scripts.Game.ProfileSync
{
	public class ProfileComparator
	{
		public ProfileComparator ()
		{
		}
		
        /// <summary>
        /// For any version exactly one of these three is true: 4 is equal, above 4 is rejected,
        /// below 4 is migrated.
        /// </summary>
        public bool IsEqualsVersions(UserDataContainer container)
        {
            return container.version == 4;
        }

        public bool IsRejectVersion(UserDataContainer container)
        {
            return container.version > 4;
        }

        public bool IsMigrateVersion(UserDataContainer container)
        {
            return container.version < 4;
        }

        /// <summary>
        /// Returns false only when userDataVersion is above currentVersion.
        /// </summary>
        public bool ChecProfileVersion(UserDataContainer container, int currentVersion)
        {
            if (currentVersion < container.generalData.userDataVersion)
                return false;

            return true;

        }

        /// <summary>
        /// Ordinal, case-sensitive comparison of the stored fbUserId with fbId.
        /// </summary>
        public bool CheckFbProfile(UserDataContainer container, string fbId)
        {
            return container.generalData.fbUserId.Equals(fbId);
        }
    }
}
