/*
 * Holds the controller names that requests carry; GenerateSign lowercases the chosen name and
 * signs it, then removes it from the parameters that are sent.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace Assets.Scripts.Network
{
    public class Controller
    {
        public static string AUTH = "auth";
        public static string PAYMENT = "payment";
        public static string RATING = "rating";
        public static string SOCIAL = "social";
        public static string FEEDBACK = "feedback";
        public static string DATA = "data";
        public static string PING = "ping";
    }
}
