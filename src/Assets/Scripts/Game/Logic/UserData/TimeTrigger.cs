/*
 * Class with no members at all; its instances hold no data or behaviour.
 */
namespace Assets.Scripts.Game.Logic.UserData
{
	public class TimeTrigger
	{
	}
}
