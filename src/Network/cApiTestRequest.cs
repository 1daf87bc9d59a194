/*
 * Describes the debug test call: an authenticated Post to api/v1/debug/test on the Game server
 * whose JSON body carries a bool, an sbyte and a nested cTest2 object. It is answered by
 * cApiTestResponse, which reads a wider set of integer types.
 */
namespace Samurai.Network
{
    /** リクエストデータ */
    public class cApiTestRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        public override int retryCount { get { return REQUEST_COUNT; }}

        /// <summary>request</summary>
        private static readonly string API_NAME = "test";
        public override string apiName { get { return API_NAME; } }

        /// <summary>PATH</summary>
        private static readonly string API_PATH = "api/v1/debug/test";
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
        public override aApiResponse createResponseData() { return new cApiTestResponse(); }
        
        private bool m_typeBool;
        public bool typeBool { get { return m_typeBool; } set { m_typeBool = value; } }
        
        private sbyte m_typeSbyte;
        public sbyte typeSbyte { get { return m_typeSbyte; } set { m_typeSbyte = value; } }
        
        /// <summary>
        /// May stay null; Serialize then writes the JSON literal null instead of calling into it.
        /// </summary>
        private cTest2 m_typeSubData;
        public cTest2 typeSubData { get { return m_typeSubData; } set { m_typeSubData = value; } }

		/// <summary>POST送信するJSONを生成</summary>
		public override string Serialize() { 
			// The bool is spelled as true or false, the sbyte is written as its number, and the
			// nested object as whatever its own Serialize returns; false, 5 and a null sub-object
			// give {"typeBool":false,"typeSbyte":5,"typeSubData":null,}.
			return "{" +
"\"typeBool\":" + ( m_typeBool == false ? "false" : "true") + "," + 
"\"typeSbyte\":" + m_typeSbyte + "," + 
"\"typeSubData\":" + ( m_typeSubData != null ? m_typeSubData.Serialize() : "null" ) + "," + 
"}";
		}
        /// <summary>GETパスを返す</summary>
		public override string GetQueryString() { return null; }
    }
}
