/*
 * Three states: Ready = 0 is the default, then Complete = 1 and Progress = 2.
 */
namespace Assets.Scripts.Game.Craft
{
	public enum CraftState
	{
		Ready,
		Complete,
		Progress
	}
}
