namespace Samurai.Network
{
	/// <summary>
	/// 洞窟スタンプ一覧取得リクエスト.
	/// </summary>
    public class cApiQuestFlagGetRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT			= 1;
		/// <summary> API名 </summary>
		private static readonly string API_NAME				= "QuestFlagGet";
		/// <summary> ApiPath </summary>
		private static readonly string API_PATH				= "api/v1/quest/flag";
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

		/// <summary>
		/// The reply to this request is parsed as a cApiQuestFlagGetResponse.
		/// </summary>
		public override aApiResponse createResponseData()
        {
            // A fresh response object is created for every call.
            return new cApiQuestFlagGetResponse();
        }

		/// <summary>
		/// シリアライズ処理. Dictionary型のデータをAPIリクエストで送信する文字列にする.
		/// </summary>
		/// <returns>シリアライズした文字列.</returns>
		public override string Serialize()
		{
			// A GET request has no body, so Serialize returns null.
			return null
				;
		}

		/// <summary>
		/// パラメータをクエリ文字列として返す
		/// </summary>
		public override string GetQueryString()
		{
			// This request takes no parameters, so the query string is empty rather than null.
			return string.Empty;
		}

	}
}
