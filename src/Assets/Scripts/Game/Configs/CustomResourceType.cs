/*
 * Three kinds with default numbering: Engine = 0, Body = 1, Chassis = 2.
 */
namespace Assets.Scripts.Game.Configs
{
    public enum CustomResourceType
    {
        Engine,
        Body,
        Chassis
    }
}
