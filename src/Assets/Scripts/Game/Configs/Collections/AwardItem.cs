/*
 * Collection award entry: a unique id, an integer target that CollectionsConfig compares against
 * counts, and a list of PackContent.
 */
using System.Collections.Generic;
using Assets.Scripts.IAP;
using UnityEngine;
namespace Assets.Scripts.Game.Configs.Collections
{
    public class AwardItem
    {
        [UniqueField]
        public int id = default(int);
        public int target = default(int);
        public List<PackContent> awards = default(List<PackContent>);
    }
}
