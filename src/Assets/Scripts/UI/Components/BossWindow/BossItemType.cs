/*
 * Enum of four boss window item kinds: Action, Grade, Social, Video.
 */
namespace Assets.Scripts.UI.Components.BossWindow
{
	public enum BossItemType
	{
		Action,
		Grade,
		Social,
		Video
	}
}
