using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Configs;

namespace Assets.Scripts.Game.Logic
{
    /// <summary>
    /// класс отвечающий за все параметры и гретты игрока
    /// </summary>
    class GradeController
    {
        /// <summary>
        /// description of every player grade and its characteristics
        /// </summary>
        private Dictionary<GradeLockType, List<IGradeAffector>> gradeAffectors = new Dictionary<GradeLockType, List<IGradeAffector>>();
        public GradeController()
        {
           
        }

        /// <summary>
        /// Срабатывает при изменении любого параметра или разблокировки игрока
        /// </summary>
        public event Action OnInvalidate;
        public event Action GradeComponentStateChanged;
        public void RegisterAffector(IGradeAffector affector)
        {
            List<IGradeAffector> affectors;
            // The key comes from the affector's own GetType(), so all affectors reporting the same
            // GradeLockType share one list. There is no duplicate check, so registering the same
            // instance twice stores it twice.
            if (!gradeAffectors.ContainsKey(affector.GetType()))
            {
                affectors = new List<IGradeAffector>();
                gradeAffectors.Add(affector.GetType(), affectors);
            }
            else
            {
                affectors = gradeAffectors[affector.GetType()];
            }
            affectors.Add(affector);
        }

        public void UnregisterAffector(IGradeAffector affector)
        {
            if (gradeAffectors.ContainsKey(affector.GetType()))
            {
                List<IGradeAffector> affectors = gradeAffectors[affector.GetType()];
                // Removes only one occurrence. The list stays in the dictionary even when it
                // becomes empty, so ContainsKey remains true for that type afterwards.
                affectors.Remove(affector);
            }
        }

        /// <summary>
        /// возвращает значение, открыто ли ячейка
        /// </summary>
        /// <param name="oneLock">ячейка, которую нуждно открыть</param>
        /// <returns>true - если открыта</returns>
        public bool IsUnlock(OneGradeLock oneLock)
        {
            // A lock counts as closed only when a matching affector exists and its level is below
            // the required one. A null lock, an unregistered type or an unknown ID all count as
            // open.
            if (oneLock == null)
            {
                return true;
            }

            if (!gradeAffectors.ContainsKey(oneLock.type))
            {
                return true;
            }

            IGradeAffector AffectorWithNeedType = gradeAffectors[oneLock.type].FirstOrDefault(oneAffector => oneAffector.GetID() == oneLock.ID);

            if (AffectorWithNeedType == null)
            {
                return true;
            }

            // For example, an affector at level 2 opens a lock that needs level 2, but not one
            // that needs level 3.
            return AffectorWithNeedType.GetLevel() >= oneLock.level;
        }

        /// <summary>
        /// Проверяет все ли ячейки открыты
        /// </summary>
        /// <param name="locks">список ячеек</param>
        /// <returns>true- все ячейки открыты</returns>
        public bool IsUnlockAll(List<OneGradeLock> locks)
        {
            // A null or empty list counts as fully open. The loop stops at the first closed lock.
            if (locks == null)
            {
                return true;
            }

            for (int i = 0; i < locks.Count; i++)
            {
                if (!IsUnlock(locks[i]))
                {
                    return false;
                }
            }

             return true;
        }

        /// <summary>
        /// Возвращает список ячеек, которые закрыты
        /// </summary>
        /// <param name="locks">список ячеек</param>
        /// <returns>список ячеек, который закрыты</returns>
        public List<IGradeAffector> GetAllLocks(List<OneGradeLock> locks)
        {
            List<IGradeAffector> affectors = new List<IGradeAffector>();

            if (locks == null)
            {
                return affectors;
            }

            for (int i = 0; i < locks.Count; i++)
            {
                if (!IsUnlock(locks[i]))
                {
                    // A closed lock implies that its type and ID are registered, so the
                    // FirstOrDefault below finds an affector and never adds null.
                    if (gradeAffectors.ContainsKey(locks[i].type))
                    {
                        affectors.Add(gradeAffectors[locks[i].type].FirstOrDefault(oneAffector => oneAffector.GetID() == locks[i].ID));
                    }  
                }
            }

            return affectors;
        }

        /// <summary>
        /// Возвращает список ячеек по уровню
        /// </summary>
        /// <param name="lockLevel">уровень открытости</param>
        /// <param name="type">тип ячейки</param>
        /// <returns>список ячеек нужного уровня и типа</returns>
        public List<IGradeAffector> GetCurrentLocks(int lockLevel, GradeLockType type)
        {
            List<IGradeAffector> affectors = new List<IGradeAffector>();
            foreach (var gradeAffector in gradeAffectors)
            {
                List<IGradeAffector> affectorsByType = gradeAffector.Value;
                for (int i = 0; i < affectorsByType.Count; i++)
                {
                    // The affector decides what matches, so every registered type is scanned
                    // regardless of the type argument.
                    if (affectorsByType[i].IsLock(lockLevel, type))
                    {
                        affectors.Add(affectorsByType[i]);
                    }
                }
            }

            return affectors;
        }

        public void Invalidate()
        {
            OnInvalidate.SafeInvoke();
        }

        /// <summary>
        /// Возвращает текущее значение параметра 
        /// </summary>
        /// <param name="type">тип параметра</param>
        /// <returns>текущий параметр</returns>
        public int GetValueByType(GradeLockType type)
        {
            // Only the first affector of the type is read. If every affector of the type was
            // unregistered, the list is empty and indexing it throws ArgumentOutOfRangeException
            // instead of this message.
            if (gradeAffectors.ContainsKey(type))
            {
                return gradeAffectors[type][0].GetValue();
            }
            else
            {
				throw new Exception(string.Format("grade {0} not found", type));
            }
        }

        /// <summary>
        /// Возвращает значение грета следующего уровня
        /// </summary>
        /// <param name="type">параметр</param>
        /// <returns>значение грета</returns>
        public int GetValueByNextLevelByType(GradeLockType type)
        {
            if (gradeAffectors.ContainsKey(type))
            {
                return gradeAffectors[type][0].GetValueByNextLevel();
            }
            else
            {
                throw new Exception(string.Format("grade {0} not found", type));
            }
        }

        /// <summary>
        /// Возвращает список гретов, используемых для открытия ячейки
        /// </summary>
        /// <param name="locks">текущая ячейка</param>
        /// <returns>список гретов</returns>
        public List<IGradeAffector> GetAffectorsByLocks(List<OneGradeLock> locks)
        {
            List<IGradeAffector> affectors = new List<IGradeAffector>();

            if (locks == null)
            {
                return affectors;
            }

            for (int i = 0; i < locks.Count; i++)
            {
                // Collects every affector of each lock's type, ignoring ID and level. A type
                // repeated in locks adds its affectors again.
                if (gradeAffectors.ContainsKey(locks[i].type))
                {
                    for (int j = 0; j < gradeAffectors[locks[i].type].Count; j++)
                    {
                        affectors.Add(gradeAffectors[locks[i].type][j]);
                    }
                }
            }

                return affectors;
        }

        public void OnGradeComponentStateChanged()
        {
            GradeComponentStateChanged.SafeInvoke();
        }
        
        /// <summary>
        /// проходит по всем аффекторам, добавляя к общему числу их лвл
        /// </summary>
        /// <returns> число, отражающее сумму всех лвл всех аффекторов</returns>
          public int GetAllAffectorLevels()
        {
            int sum = 0;
            foreach (var gradeAffector in gradeAffectors)
            {
                List<IGradeAffector> affectorsByType = gradeAffector.Value;
                foreach (IGradeAffector IAffect in affectorsByType)
                {
                    // Levels are summed in an int, unchecked by default, so a very large total
                    // wraps around rather than throwing.
                    sum += IAffect.GetLevel();
                }
            }
            return sum;
        }
        /// <summary>
        /// счетчик всех аффекторов
        /// </summary>
        public int GetCountAffectors()
        {
            int res = 0; 
            foreach (var gradeAffector in gradeAffectors)
            {
                res += gradeAffector.Value.Count;
            }
            return res;
        }

        public List<IGradeAffector> GetAffectors(List<GradeLockType> typeList)
        {
            List<IGradeAffector> affectors = new List<IGradeAffector>(typeList.Count);

            for (int i = 0; i < typeList.Count; i++)
            {
                // The Count check covers lists emptied by UnregisterAffector. A type that was
                // never registered still throws KeyNotFoundException here, and a null typeList
                // throws on access.
                if (gradeAffectors[typeList[i]].Count > 0)
                {
                    affectors.Add(gradeAffectors[typeList[i]][0]);
                }
            }

            return affectors;
        }
    }
}
