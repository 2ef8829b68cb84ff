/*
 * Shared base for power-ups: subclasses supply the grade list and the saved data, and the base
 * derives activity, remaining times and the grade-up rules from them.
 */
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.UserData.Grades;

namespace Assets.Scripts.Game.Logic.PowerUps
{
    #region Base power-up class

    public abstract class BasePowerUp<T1,T2> : IPowerUp 
        where T1:OneGrade 
        where T2:BasePowerUpData 
    {
        protected GradeList<T1> grades;
        protected T2 data;

        public abstract void Activate();
        
        public abstract void Update();
        
        public abstract bool IsAvailable();
        
        public abstract string GetName();
        
        protected BasePowerUp() { }

        public bool IsActive()
        {
            return data.isActive;
        }

        /// <summary>
        /// Both times are in seconds relative to CurrentUnixTime, and a negative result means the
        /// moment has passed.
        /// </summary>
        public virtual int TimeToActive()
        {
            return (int)data.timeToActivate - GameController.CurrentUnixTime;
        }
        
        public virtual int TimeToEnd()
        {
            return (int) data.timeToEnd - GameController.CurrentUnixTime;
        }

        /// <summary>
        /// An active power-up can't be reactivated, even if its cooldown time has passed.
        /// </summary>
        public virtual bool CanActivate()
        {
            if (IsActive()) return false;
            return data.timeToActivate <= GameController.CurrentUnixTime;
        }

        public int GetLevel()
        {
            return data.currentGradeLevel;
        }

        public bool CanGradeUp()
        {
            if (data.isActive) return false;
            if (grades == null) return false;
            // The max-grade test makes sure grade level+1 exists before it is read below. Example:
            // at level 2 of a max of 5, the price and locks of grade 3 decide.
            if (grades.GetMaxGrade() <= data.currentGradeLevel) return false;
            if (!IsAvailable()) return false;
            T1 curGradeSettings = grades.GetByGradeLevel(data.currentGradeLevel + 1);
            if (!GameController.ResourceController.CanUseResource(curGradeSettings.gradePrice)) return false;
            if (!GameController.GradeController.IsUnlockAll(curGradeSettings.locks)) return false;
            return true;
        }

        public virtual void GradeUp()
        {
            // Reads the next grade before incrementing the level. It repeats none of the
            // CanGradeUp checks and charges the price only when its count is above zero.
            T1 grade = grades.GetByGradeLevel(data.currentGradeLevel + 1);
            data.currentGradeLevel++;
            if (grade.gradePrice.count > 0)
            {
                GameController.ResourceController.UseResource(grade.gradePrice);
            }
            data.Invalidate();
        }
    }

    #endregion
}
