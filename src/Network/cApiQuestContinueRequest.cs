namespace Samurai.Network
{
	/// <summary>
	/// コンティニューリクエスト.
	/// </summary>
    public class cApiQuestContinueRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT			= 1;
		/// <summary> API名 </summary>
		private static readonly string API_NAME				= "QuestContinue";
		/// <summary> ApiPath </summary>
		private static readonly string API_PATH				= "api/v1/quest/retry";
		/// <summary> サーバーの種別 </summary>
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		/// <summary> resultMessageがERROR以外の場合、通信エラーとして扱うかどうか </summary>
		private static readonly bool AUTH_CHECK				= true;
		/// <summary> http method </summary>
		private static readonly eHttpMethod HTTP_METHOD		= eHttpMethod.Post;

		/// <summary>
		/// リトライ回数を返す.
		/// </summary>
		public override int retryCount	{ get { return REQUEST_COUNT; } }
		/// <summary>
		/// APIの名前を返す.
		/// </summary>
		public override string apiName	{ get { return API_NAME; } }
		/// <summary>
		/// エンドポイントのURIを返す.
		/// </summary>
		public override string apiPath	{ get { return API_PATH; } }
		/// <summary>
		/// 通信するサーバーの種別を返す.
		/// </summary>
		public override eServerType serverType	{ get { return SERVER_TYPE; } }
		/// <summary>
		/// 認証チェックが必要かどうかを返す.
		/// </summary>
		public override bool authCheck			{ get { return AUTH_CHECK; } }
		/// <summary>
		/// リクエストメソッド.
		/// </summary>
		public override eHttpMethod httpMethod	{ get { return HTTP_METHOD; } }

		/// <summary> ユーザID </summary>
		private uint m_uid;
        /// <summary>
        /// Pairs this request with the response type that its reply is deserialized into.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            // A new response is created on each call, so no parsed state is shared between calls.
            return new cApiQuestContinueResponse();
        }

        /// <summary>
        /// ユーザID
        /// </summary>
        public uint uid { set { m_uid = value; } get { return m_uid; } }

		/// <summary>
		/// シリアライズ処理. Dictionary型のデータをAPIリクエストで送信する文字列にする.
		/// </summary>
		/// <returns>シリアライズした文字列.</returns>
		public override string Serialize()
		{
			// Starting the chain with null works because C# string concatenation treats null as
			// empty. The body is the JSON object {"uid":N,}, with m_uid written as an unquoted
			// number, for example {"uid":42,}.
			return null
                + "{"
				+     "\"uid\":" + m_uid + ","
                + "}"
				;
		}

		/// <summary>
		/// パラメータをクエリ文字列として返す
		/// </summary>
		public override string GetQueryString()
		{
			// A POST request sends its data in the body, so no query string is built.
			return null;
		}

	}
}
