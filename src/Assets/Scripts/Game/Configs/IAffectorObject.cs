/*
 * Interface that declares no members, so implementing it takes no code.
 */
namespace Assets.Scripts.Game.Configs
{
    public interface IAffectorObject
    {
    }
}
