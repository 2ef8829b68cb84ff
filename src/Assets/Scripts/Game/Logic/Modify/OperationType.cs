namespace Assets.Scripts.Game.Logic.Modify
{
	/// <summary>Order in which modifiers apply to a param: compared with &gt; (ModifierComparer), so the order matters.</summary>
	public enum OperationType
	{
		BaseParam,
		GradeCapParam,
		SumParams
	}
}
