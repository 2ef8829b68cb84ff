/*
 * Picks the entries of a grade-dependent list that apply at a given level, and writes them into
 * the caller's list after clearing it. Without accumulate, it returns every entry that shares the
 * highest gradeLevel not above level. With accumulate, it returns every entry at or below level.
 * Example: gradeLevels 0, 2, 2, 5 at level 3 give the two level-2 entries, or 0, 2, 2 when
 * accumulating.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.Logic
{
    public static class GradeDependencyExtensions
    {
        public static List<T> GetValueByGrade<T>(this List<T> source, int level, List<T> previous, bool accumulate = false)
            where T : GradeDependency
        {
            List<T> result = previous ?? new List<T>();
            result.Clear();

            if (source == null)
            {
                return result;
            }

            int bestLevel = -1;
            for (int i = 0; i < source.Count; i++)
            {
                if (source[i].gradeLevel <= level && source[i].gradeLevel > bestLevel)
                {
                    bestLevel = source[i].gradeLevel;
                }
            }

            for (int i = 0; i < source.Count; i++)
            {
                int gradeLevel = source[i].gradeLevel;
                if (accumulate ? gradeLevel <= level : gradeLevel == bestLevel)
                {
                    result.Add(source[i]);
                }
            }

            return result;
        }
    }
}
