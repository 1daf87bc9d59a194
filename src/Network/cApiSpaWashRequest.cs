/*
 * Describes the spa wash call: an authenticated Post to api/v1/spa/wash on the Game server with
 * Friend and Kunoichi uint values in its JSON body, answered by cApiSpaWashResponse.
 */
namespace Samurai.Network
{
    /** リクエストデータ */
    public class cApiSpaWashRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        public override int retryCount { get { return REQUEST_COUNT; }}

        /// <summary>request</summary>
        private static readonly string API_NAME = "SpaWash";
        public override string apiName { get { return API_NAME; } }

        /// <summary>PATH</summary>
        private static readonly string API_PATH = "api/v1/spa/wash";
        public override string apiPath { get { return API_PATH; } }

        /// <summary>サーバー分類</summary>
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        public override eServerType serverType { get { return SERVER_TYPE; } }

        /// <summary>認証チェック</summary>
        private static readonly bool AUTH_CHECK = true;
        public override bool authCheck { get { return AUTH_CHECK; } }

        /// <summary>http method</summary>
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        /// <summary>レスポンスデータのインスタンスを生成</summary>
        public override aApiResponse createResponseData() { return new cApiSpaWashResponse(); }
        
        /// <summary>
        /// The capitalised keys Friend and Kunoichi are written exactly as named, unlike the
        /// lower-case kunoichi key of the take-in and take-out requests.
        /// </summary>
        private uint m_Friend;
        public uint Friend { get { return m_Friend; } set { m_Friend = value; } }
        
        private uint m_Kunoichi;
        public uint Kunoichi { get { return m_Kunoichi; } set { m_Kunoichi = value; } }

		/// <summary>POST送信するJSONを生成</summary>
		public override string Serialize() { 
			// Both uints are written unquoted in declaration order, so Friend 3 and Kunoichi 9
			// give {"Friend":3,"Kunoichi":9,}.
			return "{" +
"\"Friend\":" + m_Friend + "," + 
"\"Kunoichi\":" + m_Kunoichi + "," + 
"}";
		}
        /// <summary>GETパスを返す</summary>
		public override string GetQueryString() { return null; }
    }
}
