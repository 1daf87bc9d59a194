/*
 * Describes the sign-up call: a Post without an auth check to api/v1/player/signup, with the name
 * and udid strings written as the JSON body and cApiSignupResponse as the reply type.
 */
namespace Samurai.Network
{
    /** リクエストデータ */
    public class cApiSignupRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        public override int retryCount { get { return REQUEST_COUNT; }}

        /// <summary>request</summary>
        private static readonly string API_NAME = "SignUp";
        public override string apiName { get { return API_NAME; } }

        /// <summary>PATH</summary>
        private static readonly string API_PATH = "api/v1/player/signup";
        public override string apiPath { get { return API_PATH; } }

        /// <summary>サーバー分類</summary>
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        public override eServerType serverType { get { return SERVER_TYPE; } }

        /// <summary>認証チェック</summary>
        private static readonly bool AUTH_CHECK = false;
        public override bool authCheck { get { return AUTH_CHECK; } }

        /// <summary>http method</summary>
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        /// <summary>レスポンスデータのインスタンスを生成</summary>
        public override aApiResponse createResponseData() { return new cApiSignupResponse(); }
        
        /// <summary>
        /// Must be set before Serialize, which calls ToString on it and so throws
        /// NullReferenceException while it is null; the same holds for udid.
        /// </summary>
        private string m_name;
        public string name { get { return m_name; } set { m_name = value; } }
        
        private string m_udid;
        public string udid { get { return m_udid; } set { m_udid = value; } }

		/// <summary>POST送信するJSONを生成</summary>
		public override string Serialize() { 
			// Each value is placed between double quotes as given and followed by a comma, so name
			// Aki and udid x1 give {"name":"Aki","udid":"x1",}.
			return "{" +
"\"name\":" + "\"" + m_name.ToString() + "\"" + "," + 
"\"udid\":" + "\"" + m_udid.ToString() + "\"" + "," + 
"}";
		}
        /// <summary>GETパスを返す</summary>
		public override string GetQueryString() { return null; }
    }
}
