/*
 * Key that identifies a pooled body part by template, model and bundle.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Logic
{
    public class CarPoolData
    {
        public string template;
        public string model;
        public string bundle;
    }
}
