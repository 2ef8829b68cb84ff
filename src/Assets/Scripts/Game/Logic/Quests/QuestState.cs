/*
 * Quest lifecycle states with fixed numeric values, from waiting to locked progress.
 */
namespace Assets.Scripts.Game.Logic.Quests
{
	public enum QuestState
	{
		Waiting = 0,
		InProgress = 1,
		Complete = 2,
		Fail = 3,
		Finalize = 4,
		Discard = 5,
		Ignore = 6,
		LockedProgress = 7
	}
}
