/*
 * Float counterpart of the integer grade parameter: it keeps a level, a float base value and a
 * grade list of float additions, and registers with GameController.GradeController under its lock
 * type. When given a ModifierId, it keeps a sorted modifier list current through
 * ModifierController.OnChangeModifiers. Values are read through GetValueFloat and
 * GetValueByNextLevelFloat, while GetValueByLevel returns the float result cast to int. Upgrade
 * requests leave the level untouched and go out through GradeToLevel as a step count; prices and
 * locks come from the grade list.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Configs;
using Assets.Scripts.Game.Logic.Modify;
using Assets.Scripts.Game.UserResources;
using UnityEngine;
using OperationType = Assets.Scripts.Game.Logic.Modify.OperationType;

namespace Assets.Scripts.Game.Logic
{
    /// <summary>
    /// Грет параметра
    /// </summary>
    public class GradeParamFloat : IGradeAffector
    {
        private int level;
        private float value;

        private GradeLockType lockType;

        /// <summary>
        /// Stays -1 unless the six-argument constructor gives an ID; lock checks in GradeController
        /// compare it with each lock's ID.
        /// </summary>
        private int affectedID = -1;

        private GradeList<OneParamGradeFloat> gradeList;

        public event Action<int, bool> GradeToLevel;

        private ModifierId modifierId;


        private float baseValue;

        /// <summary>
        /// Applied in list order by GetValue(int); stays empty for the four-argument constructor,
        /// which neither loads modifiers nor subscribes to their changes.
        /// </summary>
        private List<BaseModifier> applyModifiers;


        public GradeParamFloat(int level, GradeLockType lockType, float baseValue, GradeList<OneParamGradeFloat> gradeList)
        {
            applyModifiers = new List<BaseModifier>();
            this.level = level;
            this.lockType = lockType;
            this.baseValue = baseValue;

            this.gradeList = gradeList;

            // Placed after lockType is set, since the controller groups affectors by GetType(),
            // which returns lockType.
            GameController.GradeController.RegisterAffector(this);
        }

        public GradeParamFloat(int level, GradeLockType lockType, float baseValue, GradeList<OneParamGradeFloat> gradeList, ModifierId modifierId)
        {
            applyModifiers = new List<BaseModifier>();
            this.level = level;
            this.lockType = lockType;
            this.baseValue = baseValue;
            this.gradeList = gradeList;
            GameController.GradeController.RegisterAffector(this);
            this.modifierId = modifierId;
            GameController.ModifierController.OnChangeModifiers += RecalcValue;
            // Fills applyModifiers immediately; the event subscription above handles only later
            // modifier changes.
            RecalcValue(modifierId);
        }

        public GradeParamFloat(int level, GradeLockType lockType, float baseValue, GradeList<OneParamGradeFloat> gradeList, ModifierId modifierId, int affectedID)
        {
            applyModifiers = new List<BaseModifier>();

            this.level = level;
            this.lockType = lockType;
            this.baseValue = baseValue;

            this.gradeList = gradeList;

            GameController.GradeController.RegisterAffector(this);

            this.modifierId = modifierId;
            // Assigned before RecalcValue so the first modifier lookup already uses this ID.
            this.affectedID = affectedID;
            GameController.ModifierController.OnChangeModifiers += RecalcValue;
            RecalcValue(modifierId);
        }

        /// <summary>
        /// Обновляем текущий уровень гретта игрока и базовое значение
        /// </summary>
        /// <param name="level"> новый уровень</param>
        public void UpdateLevel(int level)
        {
            this.level = level;
            // Stores the unmodified sum; GetValueFloat overwrites this field with the modified
            // value each time it runs.
            value  = baseValue + gradeList.GetByGradeLevel(level).addToBaseValue;
        }

        /// <summary>
        /// ID грета
        /// </summary>
        public int GetID()
        {
            return affectedID; 
        }

        /// <summary>
        /// Возвращает уровень грета игрока
        /// </summary>
        public int GetLevel()
        {
            return level;
        }

        /// <summary>
        /// Возвращает тип грета игрока
        /// </summary>
        public GradeLockType GetType()
        {
            return lockType;
        }

        public int GetValue()
        {
            throw new NotImplementedException();
        }

        public int GetValueByNextLevel()
        {
            throw new NotImplementedException();
        }

        public int GetValueByLevel(int level)
        {
            // The C# cast truncates toward zero, so 7.9 becomes 7 and -1.5 becomes -1; the -1
            // returned beyond the maximum level stays -1.
            return (int)GetValue(level);
        }
        
        public float GetValueFloat()
        {
            value = GetValue(level);
            return value;
        }

        public float GetValueByNextLevelFloat()
        {
            // Returns -1 when already at the maximum level, as GetValue(int) does for any level
            // above GetMaxGrade().
            return GetValue(level + 1);
        }

        private float GetValue(int level)
        {
            if (level <= gradeList.GetMaxGrade())
            {
                float cachedBaseValue = baseValue;
                float cachedCapValue = gradeList.GetByGradeLevel(level).addToBaseValue;

                float result = cachedBaseValue + cachedCapValue;

                // Example: base 2.5 and grade addition 0.5 give 3. A BaseParam modifier changing
                // 2.5 to 5 makes 5.5, GradeCapParam changes only the 0.5 part, and SumParams
                // transforms the whole result. A later BaseParam or GradeCapParam step rebuilds
                // result from the two parts and drops an earlier SumParams change, so modifier
                // order matters.
                for (int i = 0; i < applyModifiers.Count; i++)
                {
                    switch (applyModifiers[i].GetOperation())
                    {
                        case OperationType.BaseParam:
                        {
                            cachedBaseValue = applyModifiers[i].GetParam(cachedBaseValue);
                            result = cachedBaseValue + cachedCapValue;
                        }
                        break;

                        case OperationType.GradeCapParam:
                        {
                            cachedCapValue = applyModifiers[i].GetParam(cachedCapValue);
                            result = cachedBaseValue + cachedCapValue;
                        }
                        break;

                        case OperationType.SumParams:
                        {
                            result = applyModifiers[i].GetParam(result);
                        }
                        break;
                    }
                }

                return result;
            }

            // Any level past GetMaxGrade() yields -1 and never reads the grade list.
            return -1;
        }

        public void RecalcValue(ModifierId modifier)
        {
            // The event fires for all modifier ids. Other ids are ignored, and a match replaces
            // the list with one already sorted for affectedID.
            if (modifier == modifierId)
            {
                applyModifiers = GameController.ModifierController.GetSortedModifier(modifier, affectedID);
            }
        }

        /// <summary>
        /// проверяет, есть ли среди гретов ячейка заданного типа и уровня
        /// </summary>
        /// <param name="level">уровень ячейки</param>
        /// <param name="type">тип ячейки</param>
        /// <returns>true - если такая ячейка найдена</returns>
        public bool IsLock(int level, GradeLockType type)
        {
            // Becomes true once any grade entry lists a lock with exactly this type and level.
            // Null lock lists are skipped, and an empty grade list gives false.
            for (int i = 0; i < gradeList.Count; i++)
            {
                List<OneGradeLock> locks = gradeList.GetElement(i).locks;

                if (locks == null)
                {
                    continue;
                }

                for (int j = 0; j < locks.Count; j++)
                {
                    if (locks[j].type == type && locks[j].level == level)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Переходим на грет
        /// </summary>
        /// <param name="readyLevel">до какого уровня перейти</param>
        /// <param name="free">бесплатно ли</param>
        public void GradeTolevel(int readyLevel, bool free = false)
        {
            // Sends readyLevel minus the current level, floored at 0: level 1 with readyLevel 4
            // sends 3, and readyLevel 0 sends 0.
            GradeToLevel.SafeInvoke(Mathf.Clamp(readyLevel - level, 0, readyLevel), free);
        }

        /// <summary>
        /// Возвращает стоимость грета до определеного уровня
        /// </summary>
        /// <param name="readyLevel">определеный уровень</param>
        public int GetPrice(int readyLevel)
        {
            int price = 0;

            // Costs only the levels strictly above the current one through readyLevel: level 0
            // with readyLevel 2 adds the prices of levels 1 and 2.
            for (int i = level + 1; i <= readyLevel; i++)
            {
                price += gradeList.GetByGradeLevel(i).gradePrice.count;
            }

            return price;

        }

        /// <summary>
        /// Возвращает стоимость грета определеного уровня
        /// </summary>
        /// <param name="level">грет</param>
        public UseResource GetResourcePrice(int level)
        {
            int price = 0;
            TypeResources type = TypeResources.Money;

            // Returns one level's own price and resource type; GetPrice is the method that totals
            // a range.
            price = gradeList.GetByGradeLevel(level).gradePrice.count;
            type = gradeList.GetByGradeLevel(level).gradePrice.type;

            return new UseResource()
            {
                type = type,
                count = price,
            };

        }
        /// <summary>
        /// Получить максимальный уровень грета
        /// </summary>
        /// <returns>максимальный уровень</returns>
        public int GetMaxLevel()
        {
            return gradeList.GetMaxGrade();
        }

        /// <summary>
        /// Можно переходить на грет
        /// </summary>
        /// <returns>true - если можно перейти</returns>
        public bool IsCanGradeFromLevel()
        {
            // An upgrade is possible only while the level is below GetMaxGrade().
            return GetLevel() < GetMaxLevel();
        }
		
		public OneGrade GetParamGrade(int level)
		{
			return gradeList.GetByGradeLevel(level);
		}
		
		public GradeList<OneParamGrade> GradeList()
		{
			throw new NotImplementedException();
		}
		
		public GradeList<OneParamGradeFloat> GradeFloatList()
		{
			return gradeList;
		}
		
        public bool GradeFloat()
        {
            // True tells callers to use GradeFloatList and the float value getters for this
            // affector.
            return true;
        }
    }
}
