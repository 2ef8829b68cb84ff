/*
 * A single member, Settings, which equals zero, the enum's default value.
 */
namespace Assets.Scripts.UI.Components.LeftButtons
{
    public enum ButtonTypes
    {
        Settings
    }
}
