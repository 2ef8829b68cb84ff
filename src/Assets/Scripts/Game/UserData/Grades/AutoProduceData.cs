/*
 * Power-up record that adds a countdown value until the next automatic produce.
 */
namespace Assets.Scripts.Game.UserData.Grades
{
    public class AutoProduceData : BasePowerUpData
    {
        public double timeToNextProduce;
    }
}
