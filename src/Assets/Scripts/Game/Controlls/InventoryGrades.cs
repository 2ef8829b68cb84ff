/*
 * Two grade kinds with default numbering: capacity = 0 and tier = 1.
 */
namespace Assets.Scripts.Game.Controlls
{
	public enum InventoryGrades
	{
		capacity,
		tier
	}
}
