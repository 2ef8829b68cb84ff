/*
 * Empty interface with no members.
 */
namespace Assets.Scripts.Game.UserResources
{
	public interface ITimeResource
	{
	}
}
