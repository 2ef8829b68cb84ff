/*
 * Two audio categories: Music and Sound.
 */
namespace Assets.Scripts.UI.Components
{
    public enum SoundType
    {
        Music,
        Sound
    }
}
