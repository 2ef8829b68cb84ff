/*
 * Two error kinds; ValidationError is the default value.
 */
namespace Assets.Scripts.IAP
{
	public enum ErrorType
	{
		ValidationError,
		ServerError
	}
}
