namespace Samurai.Network
{
	/// <summary>
	/// 洞窟スタンプ一覧取得(部分)リクエスト.
	/// </summary>
    public class cApiQuestFlagPartGetRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT			= 1;
		/// <summary> API名 </summary>
		private static readonly string API_NAME				= "QuestFlagPartGet";
		/// <summary> ApiPath </summary>
		private static readonly string API_PATH				= "api/v1/quest/flagpart";
		/// <summary> サーバーの種別 </summary>
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		/// <summary> resultMessageがERROR以外の場合、通信エラーとして扱うかどうか </summary>
		private static readonly bool AUTH_CHECK				= true;
		/// <summary> http method </summary>
		private static readonly eHttpMethod HTTP_METHOD		= eHttpMethod.Get;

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

		/// <summary> 取得開始ID </summary>
		private int m_start_id;
		/// <summary> 取得終了ID </summary>
		private int m_end_id;
        /// <summary>
        /// The reply to this request is parsed as a cApiQuestFlagPartGetResponse.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            // A fresh response object is created for every call.
            return new cApiQuestFlagPartGetResponse();
        }

		/// <summary>
		/// 取得開始IDを設定する.
		/// </summary>
		public int start_id { set { m_start_id = value; } get { return m_start_id; } }
		/// <summary>
		/// 取得終了IDを設定する.
		/// </summary>
		public int end_id { set { m_end_id = value; } get { return m_end_id; } }

        /// <summary>
        /// シリアライズ処理. Dictionary型のデータをAPIリクエストで送信する文字列にする.
        /// </summary>
        /// <returns>シリアライズした文字列.</returns>
        public override string Serialize()
        {
            // A GET request has no body, so its parameters go in the query string.
            return null
				;
        }

		/// <summary>
		/// パラメータをクエリ文字列として返す
		/// </summary>
		public override string GetQueryString()
		{
			// Both bounds are plain ints and are not escaped, and nothing checks their order. For
			// example, start 10 and end 20 give start_id=10&end_id=20.
			return
			                // start_id
							"start_id=" + m_start_id
							+ "&"

			                // end_id
							+ "end_id=" + m_end_id
					+ string.Empty;
		}

	}
}
