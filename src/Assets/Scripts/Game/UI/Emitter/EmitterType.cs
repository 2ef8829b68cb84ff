/*
 * Lists emitter kinds; Detail is the only value and so also the default.
 */
namespace Assets.Scripts.Game.UI.Emitter
{
	public enum EmitterType
	{
		Detail
	}
}
