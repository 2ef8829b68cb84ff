/*
 * Enum without members: its values come only from default or from casts.
 */
namespace Assets.Scripts.Game.Logic
{
    public enum SceneType
    {
    }
}
