/*
 * Turns a network key into a new connector object, so each Create call gives a separate instance
 * that Social then keeps.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Social
{
    /// <summary>
    /// Фабрика по  созданию сервисов соц. сетей
    /// </summary>
    public class SocialFactory
    {
        static Dictionary<string, int> od;

        public SocialFactory()
        {
        }

        //Создать сеть 
        public ISocial Create(string social)
        {
            // Keys are matched exactly and case-sensitively. "fb" and "vk" are the known keys, and
            // any other value, null included, yields null.
            switch (social)
            {
                case "fb":
                    return new FBSocial();
                case "vk":
                    return new VKSocial();
                default:
                    return null;
            }
        }
    }
}
