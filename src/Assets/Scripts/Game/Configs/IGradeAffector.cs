namespace Assets.Scripts.Game.Configs
{
	/// <summary>
	/// An upgradable parameter (GradeParam, GradeParamFloat) that other upgrades can require:
	/// GradeController registers affectors by lock type and checks OneGradeLock requirements against their levels.
	/// </summary>
	public interface IGradeAffector
	{
		/// <summary>The lock type this parameter answers for (hides object.GetType, as the implementors do).</summary>
		new GradeLockType GetType();

		/// <summary>Id of the affected object (unit, place...) among affectors of the same type.</summary>
		int GetID();

		int GetLevel();

		/// <summary>The value at the current level.</summary>
		int GetValue();

		int GetValueByNextLevel();

		int GetValueByLevel(int level);

		bool IsLock(int level, GradeLockType type);
	}
}
