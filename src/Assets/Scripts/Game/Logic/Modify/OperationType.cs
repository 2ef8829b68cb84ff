/*
 * Three operation kinds: BaseParam = 0, GradeCapParam = 1, SumParams = 2.
 */
namespace Assets.Scripts.Game.Logic.Modify
{
	public enum OperationType
	{
		BaseParam,
		GradeCapParam,
		SumParams
	}
}
