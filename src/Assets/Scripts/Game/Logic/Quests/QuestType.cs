/*
 * Quest kinds with fixed values; QuestGenerator maps each to its config list.
 */
namespace Assets.Scripts.Game.Logic.Quests
{
	public enum QuestType
	{
		CraftDetails = 0,
		CraftCar = 1,
		ClickResource = 2,
		SimpleRace = 3
	}
}
