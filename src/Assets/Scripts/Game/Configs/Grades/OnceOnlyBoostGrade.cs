/*
 * One once-only boost level whose two values feed OnceOnlyBoostSettings.ConvertAll.
 */
using Assets.Scripts.Game.Configs.Grades;

namespace Assets.Scripts.Game.Configs.PowerUps
{
    public class OnceOnlyBoostGrade : OneGrade
    {
        public int              cooldownTime;
        public int              detailsCount;
    }
}
