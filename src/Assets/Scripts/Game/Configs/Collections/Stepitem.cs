/*
 * Config record of three integers: tier, bodies and combinations.
 */
using UnityEngine;
namespace Assets.Scripts.Game.Configs.Collections
{
    public class Stepitem 
    {
        public int tier = default(int);
        public int bodies = default(int);
        public int combinations = default(int);

	}
}
