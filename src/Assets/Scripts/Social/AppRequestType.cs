/*
 * App request kinds; Invite is the only value.
 */
namespace Assets.Scripts.Social
{
    public enum AppRequestType
    {
        Invite
    }
}
