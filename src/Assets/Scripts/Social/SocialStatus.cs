/*
 * Two-value status enum with the members Ok and Error.
 */
namespace Assets.Scripts.Social
{
    public enum SocialStatus
    {
        Ok,
        Error
    }
}
