/*
 * A single member, Easy, which is also the default value zero.
 */
namespace Assets.Scripts.Game.Configs
{
    public enum RaceDificultly
    {
        Easy
    }
}
