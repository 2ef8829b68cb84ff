/*
 * Declares a power-up data type that adds no members to BasePowerUpData.
 */
using Assets.Scripts.Game.UserData.Grades;

namespace Assets.Scripts.Game.UserData.PowerUps
{
    public class PressHoldData : BasePowerUpData
    {
    }
}
