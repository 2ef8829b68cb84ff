/*
 * Wraps a list of grades so they can be looked up by 1-based level. It also defines the grade
 * entries: each has locks, a price and a modifier that defaults to 1, and the parameter variants
 * add an int or float to a base value.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs
{
	[Serializable]
	public class GradeList<T>
	{
		private List<T> grades;

		public GradeList(List<T> source)
		{
			grades = source;
		}

		/// <summary>
		/// Levels are 1-based: level 1 returns grades[0], so valid levels run from 1 to Count.
		/// </summary>
		public T GetByGradeLevel(int level)
		{
			return grades[level - 1];
		}

		/// <summary>
		/// Returns 0 for a null list. Count and the index accessors read the list directly.
		/// </summary>
		public int GetMaxGrade()
		{
			if (grades == null)
				return 0;

			return grades.Count;
		}

		public int Count
		{
			get { return grades.Count; }
		}

		public T GetElement(int index)
		{
			return grades[index];
		}
	}

	public class OneGrade
	{
		public List<OneGradeLock> locks;
		public UseResource gradePrice;
		public float modifier = 1f;

		public OneGrade()
		{}

		/// <summary>
		/// Sums the level of every lock. For example, locks at levels 1 and 3 give 4.
		/// </summary>
		public int GetAllLockLevels()
		{
			int allLocksLevel = 0;

			for (int i = 0; i < locks.Count; i++)
				allLocksLevel += locks[i].level;

			return allLocksLevel;
		}
	}

	public class OneParamGrade : OneGrade
	{
		public int addToBaseValue;

		public OneParamGrade()
		{}
	}

	public class OneParamGradeFloat : OneGrade
	{
		public float addToBaseValue;

		public OneParamGradeFloat()
		{}
	}

	[Serializable]
	public class OneGradeLock
	{
		public GradeLockType type;
		/// <summary>
		/// level defaults to 1 and ID to -1 when the data omits them.
		/// </summary>
		public int level = 1;
		public int ID = -1;

		public OneGradeLock()
		{}
	}
}
