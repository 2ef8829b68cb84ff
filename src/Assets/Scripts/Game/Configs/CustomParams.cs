/*
 * Holds three integers with value equality: two instances whose three fields match compare equal
 * and produce the same hash code.
 */
namespace Assets.Scripts.Game.Configs
{
    public class CustomParams
    {
        public int param1;
        public int param2;
        public int param3;

        public override bool Equals(object param)
        {
            if (param == null)
            {
                return false;
            }
            // `as` gives null for any object that is not a CustomParams, so other types compare
            // unequal instead of throwing.
            CustomParams o = param as CustomParams;
            if (o == null)
            {
                return false;
            }
            return (o.param1 == this.param1 && o.param2 == this.param2 && o.param3 == this.param3);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // 17/31 combining: params 1, 2, 3 give ((17*31+1)*31+2)*31+3 = 507473; unchecked
                // lets large values wrap instead of throwing.
                int hash = 17;
                hash = hash * 31 + param1;
                hash = hash * 31 + param2;
                hash = hash * 31 + param3;
                return hash;
            }
        }

        /// <summary>
        /// Typed overload that does the same field comparison without a cast.
        /// </summary>
        public bool Equals(CustomParams param)
        {
            if (param == null)
            {
                return false;
            }

            return (param.param1 == this.param1 && param.param2 == this.param2 && param.param3 == this.param3);
        }
    }
}
