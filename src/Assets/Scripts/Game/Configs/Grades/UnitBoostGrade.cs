/*
 * One unit-boost level. multiplier starts at 1, so a grade that never sets it passes 1 into
 * UnitBoostSettings.multipliers.
 */
using Assets.Scripts.Game.Configs.Grades;
using UnityEngine;

namespace Assets.Scripts.Game.Configs.PowerUps
{
    public class UnitBoostGrade : OneGrade
    {
        public int              workingTime;
        public int              cooldownTime;
        public int              incrementer;
        public int              multiplier      = 1;
    }
}
