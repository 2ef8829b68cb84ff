/*
 * Empty interface with no members.
 */
namespace Assets.Scripts.IAP
{
	public interface IValidator
	{
	}
}
