/*
 * Base type for social posts, holding the id used for lookup.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs.Social
{
    public class Post
    {
        [UniqueField]
        public int id;
    }
}
