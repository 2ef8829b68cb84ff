/*
 * Holds request action names as public static strings, covering auth, mobile auth, ping, set,
 * score, mail, and Android and iOS payment checks.
 */
namespace Assets.Scripts.Network
{
    public class Action
    {
        public static string AUTH_ACTION = "auth";
        public static string MOBILE_AUTH = "mobile_auth";
        public static string PING_ACTION = "ping";
        public static string SET_ACTION = "set";
        public static string SET_SCORE = "set_score";
        public static string SEND_MAIL = "send_mail";
        public static string CHECK_ANDROID_PAYMENT = "check_android";
        public static string CHECK_IOS_PAYMENT = "check_ios";
    }
}
