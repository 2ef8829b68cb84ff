/*
 * Contract for a power-up that can be activated, timed, graded up and updated.
 */
namespace Assets.Scripts.Game.Logic.PowerUps
{
    public interface IPowerUp
    {
        void Activate();

        void Update();

        bool IsAvailable();

        string GetName();

        bool IsActive();

        int TimeToActive();

        int TimeToEnd();

        bool CanActivate();

        int GetLevel();

        bool CanGradeUp();

        void GradeUp();
    }
}
