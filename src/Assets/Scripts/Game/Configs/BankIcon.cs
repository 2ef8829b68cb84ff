/*
 * Serializable record pairing two icon strings with a resource type and an integer bank position.
 */
namespace Assets.Scripts.Game.Configs
{
    using Assets.Scripts.Game.UserResources;
    using System;

    [Serializable]
    public class BankIcon
    {
        public string bankIcon;
        public string minbankIcon;
        public TypeResources resource;
        public int bankPosition;
    }
}
