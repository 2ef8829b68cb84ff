/*
 * Five states of a quest dashboard item, from Empty to TimeOff.
 */
namespace Assets.Scripts.UI.Quest
{
	public enum DashBoardItemState
	{
		Empty,
		Waiting,
		Progress,
		GetAward,
		TimeOff
	}
}
