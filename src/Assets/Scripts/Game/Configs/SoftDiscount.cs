/*
 * Plain data holder with five public fields and no constructor or logic; ints start at zero and
 * the bool at false.
 */
using Assets.Scripts.Game.UserResources;

namespace Assets.Scripts.Game.Configs
{
    public class SoftDiscount
    {
        public int discount;
        public int speed;
        public int garageLevel;
        public TypeResources type;
        public bool useGarageLevel;
    }
}
