/*
 * Lists the kinds a tutorial finger can take; NONE is first and so the default value.
 */
namespace Assets.Scripts.Game.Tutorial
{
    public enum TutorialFingerType
    {
        NONE,
        HOLE_IDENTIFIER_MIDDLE,
        CUSTOM_ELEMENT,
        HEAD_AUTOPOS
    }
}
