/*
 * Shared state for every power-up record: activity, timers and grade level, plus a dirty flag that
 * Invalidate sets and MarkAsSaved clears.
 */
namespace Assets.Scripts.Game.UserData.Grades
{
    public class BasePowerUpData
    {
        public bool isActive;
        public double timeToActivate;
        public int timeToEnd;

        public int currentGradeLevel = 1;

        private bool needSave;

        public void Invalidate()
        {
            needSave = true;
        }

        public bool NeedSave()
        {
            return needSave;
        }

        public void MarkAsSaved()
        {
            needSave = false;
        }
    }
}
