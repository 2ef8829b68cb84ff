/*
 * Three levels with explicit values LOW = 0, MID = 1, HIGH = 2, so int casts stay fixed.
 */
namespace Assets.Scripts.Game.Controlls
{
	public enum RenderType
	{
		LOW = 0,
		MID = 1,
		HIGH = 2
	}
}
