/*
 * Holds the state of a timed drop-price action; a new instance starts with DropPrices as the last
 * action and its end time at the current game Unix time.
 */
using Assets.Scripts.Game.Logic;
using Assets.Scripts.Game.Logic.Bank;

namespace Assets.Scripts.IAP
{
	public class DropCollectionData
	{
		public int endActionTime;
		public ActionType lastAction;
		public int lastDiscountPosition;
		public int dropDuration;
		public int startDiscountCycle;
		public DropCollectionData()
		{
			lastAction = ActionType.DropPrices;
			endActionTime = GameController.CurrentUnixTime;
		}
	}
}
