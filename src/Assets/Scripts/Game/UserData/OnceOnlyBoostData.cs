/*
 * Power-up record with no fields beyond the shared base state.
 */
using Assets.Scripts.Game.UserData.Grades;

namespace Assets.Scripts.Game.UserData
{
    public class OnceOnlyBoostData : BasePowerUpData
    {
    }
}
