/*
 * Two button colours quest containers choose between per button.
 */
namespace Assets.Scripts.UI.Windows.Quests
{
	public enum QuestButtonType
	{
		Blue,
		Green
	}
}
