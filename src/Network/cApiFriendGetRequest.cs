namespace Samurai.Network
{
	/// <summary>
	/// プレイヤー検索リクエスト.
	/// </summary>
	public class cApiFriendGetRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "FriendGet";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/friend/get";
		public override string apiPath { get { return API_PATH; } }

		/// <summary> サーバーの種別 </summary>
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		public override eServerType serverType { get { return SERVER_TYPE; } }

		/// <summary> 認証チェック </summary>
		private static readonly bool AUTH_CHECK = true;
		public override bool authCheck { get { return AUTH_CHECK; } }

		/// <summary> http method </summary>
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		private uint m_id;
		public uint id { get { return m_id; } set { m_id = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiFriendGetResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			return null;
		}

		/// <summary> GETのクエリ文字列を返す </summary>
		public override string GetQueryString()
		{
			return "id=" + m_id;
		}
	}
}
