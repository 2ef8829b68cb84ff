/*
 * Social sharing settings: per-store app links, the two post lists looked up by id, a reward
 * resource and reward texts.
 */
using Assets.Scripts.Game.UserResources;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game.Configs.Social
{
    public class SocialConfig
    {
        public string universalAppLInkIos;
        public string universalAppLinkAndroid;
        public string universalAppLinkAmazon;
        public string universalAppLinkSamsung;

        public List<ShareLinkPost> shareLinkPosts;
        public List<FeedPost> feedPosts;

        public UseResource facebookAward;

        public string GET_REWARD_TITLE;
        public string GET_REWARD_BODY;

        /// <summary>
        /// Returns the Android link field on every platform; the other three store links are not
        /// read here.
        /// </summary>
        public string GetUniversalAppLink()
        {
            return universalAppLinkAndroid;
        }

        /// <summary>
        /// Returns the first post whose id matches, or null when no post in the list has that id.
        /// </summary>
        public ShareLinkPost GetShareLinkPost(int post_id)
        {
            return shareLinkPosts.FirstOrDefault(item => item.id == post_id);
        }

        public FeedPost GetFeedPost(int post_id)
        {
            return feedPosts.FirstOrDefault(item => item.id == post_id);
        }
    }
}
