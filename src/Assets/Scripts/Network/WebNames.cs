/*
 * String keys for WebConfig and request parameters, gathered as constants. Several of them, such
 * as suid, uid, appId, authKey, sessionKey and accessToken, appear as literals in WebConfig,
 * GenerateSign and NetworkHelper.
 */
namespace Assets.Scripts.Network
{
    public class WebNames
    {
        public const string PLATFORM = "platform";
        public const string SUID = "suid";
        public const string XML_ENCODED = "configEncoded";
		public const string SERVER_HOST = "serverHost";
        public const string PROTO = "proto";
        public const string UID = "uid";
        public const string APP_ID = "appId";
        public const string AID = "aid";
        public const string AUTH_KEY = "authKey";
        public const string SESSION_KEY = "sessionKey";
        public const string LOCALE = "locale";
        public const string GAME_XML_URL = "gameXmlUrl"; 
        public const string ACCESS_TOKEN = "accessToken";
        public const string SESSION_TOKEN = "sessionToken";
    }
}
