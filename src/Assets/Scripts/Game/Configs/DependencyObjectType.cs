/*
 * Five object kinds numbered from zero: Body, Chassi, Engine, Unit, Manager.
 */
namespace Assets.Scripts.Game.Configs
{
    public enum DependencyObjectType
    {
        Body,
        Chassi,
        Engine,
        Unit,
        Manager
    }
}
