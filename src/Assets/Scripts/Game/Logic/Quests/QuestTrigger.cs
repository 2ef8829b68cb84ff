/*
 * The three trigger kinds a quest template is built with.
 */
namespace Assets.Scripts.Game.Logic.Quests
{
	public enum QuestTrigger
	{
		Car,
		CraftDetail,
		Resource
	}
}
