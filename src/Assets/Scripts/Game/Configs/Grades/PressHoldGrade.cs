/*
 * One press-and-hold level; PressHoldSetting.ConvertAll copies its five values, by grade index,
 * into five per-parameter lists.
 */
using Assets.Scripts.Game.Configs.Grades;

namespace Assets.Scripts.Game.Configs.PowerUps
{
    public class PressHoldGrade : OneGrade
    {
        public int              workingTime;
        public int              cooldownTime;
        public int              pressHoldTime;
        public int              detailsCount;
        public int              interval;
    }
}
