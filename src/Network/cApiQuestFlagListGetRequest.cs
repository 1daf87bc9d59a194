namespace Samurai.Network
{
	/// <summary>
	/// 洞窟スタンプ一覧取得リクエスト.
	/// </summary>
    public class cApiQuestFlagListGetRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT			= 1;
		/// <summary> API名 </summary>
		private static readonly string API_NAME				= "QuestFlagListGet";
		/// <summary> ApiPath </summary>
		private static readonly string API_PATH				= "api/v1/quest/flaglist";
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

		/// <summary> 洞窟ID </summary>
		private int[] m_id				= new int[]{};
		/// <summary>
		/// The reply to this request is parsed as a cApiQuestFlagListGetResponse.
		/// </summary>
		public override aApiResponse createResponseData()
        {
            // A fresh response object is created for every call.
            return new cApiQuestFlagListGetResponse();
        }

		/// <summary>
		/// 洞窟IDを設定する.
		/// </summary>
		public int[] id { set { m_id = value; } get { return m_id; } }

        /// <summary>
        /// シリアライズ処理. Dictionary型のデータをAPIリクエストで送信する文字列にする.
        /// </summary>
        /// <returns>シリアライズした文字列.</returns>
        public override string Serialize()
        {
            // A GET request has no body, so its parameters go in the query string instead.
            return null
				;
        }

		/// <summary>
		/// パラメータをクエリ文字列として返す
		/// </summary>
		public override string GetQueryString()
		{
			// The IDs are joined with commas, then the whole string is URL-escaped, so the comma
			// itself gets encoded. For example, {3,7} gives id=3%2C7, and an empty array gives
			// just id=.
			return
			                // id
							"id=" + UnityEngine.WWW.EscapeURL( string.Join( ",", System.Array.ConvertAll( m_id, val => val.ToString() ) ) )
					+ string.Empty;
		}

	}
}
