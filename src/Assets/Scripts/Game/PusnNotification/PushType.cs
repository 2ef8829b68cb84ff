/*
 * Distinguishes two kinds of push: Game and Calendar.
 */
namespace Assets.Scripts.Game.PusnNotification
{
    public enum PushType
    {
        Game,
        Calendar
    }
}
