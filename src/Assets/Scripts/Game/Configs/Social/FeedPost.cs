/*
 * Plain config data for a feed post; it adds link texts, picture, media source and app URL to the
 * post id.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs.Social
{
    public class FeedPost : Post
    {
        public string linkName;
        public string linkCaption;
        public string linkDescription;

        public string picture;
        public string mediasource;

        public string appUrl;
    }
}
