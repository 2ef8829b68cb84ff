/*
 * Two notification kinds, Value and State; Value is the default.
 */
namespace Assets.Scripts.Game.UI
{
	public enum UiNotificationType
	{
		Value,
		State
	}
}
