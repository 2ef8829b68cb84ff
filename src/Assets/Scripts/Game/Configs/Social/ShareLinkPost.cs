/*
 * Config data for a link share post; it adds the content title, description, photo and app URL to
 * the post id.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs.Social
{
    public class ShareLinkPost : Post
    {
        public string contentTitle;
        public string contentDescription;
        public string photoUrl;

        public string appUrl;
    }
}
