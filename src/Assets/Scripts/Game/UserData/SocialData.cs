/*
 * Stores social login state and saves it as JSON. The logged-in network is kept in a private
 * backing field marked for inclusion, while its property is ignored by the mapper. Loading
 * therefore sets the field directly, without the setter's side effects.
 */
using System.Collections.Generic;
using Assets.Scripts.Social;
using LitJson;

namespace Assets.Scripts.Game.UserData
{
    public class SocialData : IUserData
    {
        [JsonIgnore]
        public bool needSave;

        [JsonInclude]
        private string _logginedSocialNetwork;
        public bool wasEverLoginnedSocial;
        public List<string> invitedFriends;
        public AlbumSocialInfo album;
        public bool isPublishPermissions;
        public bool isGetAward;
        public bool wasLogout = false;

        public SocialData()
        {
        }

        /// <summary>
        /// Setting a non-empty network for the first time records that the player has logged in
        /// once and marks the data dirty; later changes, including logging out with an empty value,
        /// leave wasEverLoginnedSocial true.
        /// </summary>
        [JsonIgnore]
        public string logginedSocialNetwork
        {
            get { return _logginedSocialNetwork; }
            set
            {
                _logginedSocialNetwork = value;
                if (!wasEverLoginnedSocial && _logginedSocialNetwork != string.Empty)
                {
                    wasEverLoginnedSocial = true;
                    needSave = true;
                }
            }
        }

        [JsonIgnore]
        public bool isLoginedToSocial
        {
            // Logged in means the stored network name is neither null nor empty.
            get 
            { 
                return !string.IsNullOrEmpty(this.logginedSocialNetwork); 
            }
        }

        #region IUserData

        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            writer.PrettyPrint = false;
            JsonMapper.ToJson(this, writer);
			return writer.ToString();
        }

        public void FromJson(string data)
        {
            JsonMapper.ToObject<SocialData>(data, this);
        }

        public bool NeedSave()
        {
            return needSave;
        }

        public void MarkAsSaved()
        {
            needSave = false;
        }

        public void Invalidate()
        {
            needSave = true;
        }
        #endregion
    }
}
