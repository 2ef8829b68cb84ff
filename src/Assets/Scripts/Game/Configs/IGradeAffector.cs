/*
 * Contract for a graded setting: its GradeLockType, id, level, values per level and lock checks.
 */
namespace Assets.Scripts.Game.Configs
{
    public interface IGradeAffector
    {
        new GradeLockType GetType();

        int GetID();

        int GetLevel();

        int GetValue();

        int GetValueByNextLevel();

        int GetValueByLevel(int level);

        bool IsLock(int level, GradeLockType type);
    }
}
