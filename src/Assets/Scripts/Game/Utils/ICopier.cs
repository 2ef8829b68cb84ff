/*
 * Empty interface with no members.
 */
namespace Game.Utils
{
	public interface ICopier
	{
	}
}
