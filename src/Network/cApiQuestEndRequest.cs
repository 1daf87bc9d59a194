namespace Samurai.Network
{
	/// <summary>
	/// クエスト終了リクエスト.
	/// </summary>
    public class cApiQuestEndRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT			= 1;
		/// <summary> API名 </summary>
		private static readonly string API_NAME				= "QuestEnd";
		/// <summary> ApiPath </summary>
		private static readonly string API_PATH				= "api/v1/quest/end";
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
		/// <summary> 結果フラグ </summary>
		private uint m_result;
		/// <summary> ミッション情報 </summary>
		private bool[] m_mission				= new bool[]{};
		/// <summary> ライフ </summary>
		private int m_life;
		/// <summary> 宝箱[上] </summary>
		private bool[] m_itembox				= new bool[]{};
		/// <summary> 宝箱[下] </summary>
		private bool[] m_moneybox				= new bool[]{};
		/// <summary> nonce </summary>
		private string m_nonce;
		/// <summary> 署名 </summary>
		private string m_signature;
		/// <summary> 友情ポイントを追加数を設定する.</summary>
		private uint m_friend;
        /// <summary>
        /// The reply to this request is parsed as a cApiQuestEndResponse.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            // A fresh response object is created for every call.
            return new cApiQuestEndResponse();
        }

        /// <summary>
        /// ユーザID
        /// </summary>
        public uint uid { set { m_uid = value; } get { return m_uid; } }

		/// <summary>
		/// 結果フラグ
		/// </summary>
		public uint result { set { m_result = value; } get { return m_result; } }

		/// <summary>
		/// ミッション情報
        /// </summary>
		public bool[] mission	{ set { m_mission = value; } get { return m_mission; } }

		/// <summary>
		/// 洞窟に入った時のライフ
		/// </summary>
		public int life { set { m_life = value; } get { return m_life; } }

		/// <summary>
		/// 宝箱(影)
        /// </summary>
		public bool[] itembox	{ set { m_itembox = value; } get { return m_itembox; } }

		/// <summary>
		/// 宝箱(色彩)
        /// </summary>
		public bool[] moneybox	{ set { m_moneybox = value; } get { return m_moneybox; } }

		/// <summary>
		/// nonce
		/// </summary>
		public string nonce { set { m_nonce = value; } get { return m_nonce; } }

		/// <summary>
		/// 署名
		/// </summary>
		public string signature { set { m_signature = value; } get { return m_signature; } }

		/// <summary>
		/// 友情ポイントを追加数を設定する.
		/// </summary>
		public uint friend{ set{ m_friend = value; } get { return m_friend; } }

		/// <summary>
		/// シリアライズ処理. Dictionary型のデータをAPIリクエストで送信する文字列にする.
		/// </summary>
		/// <returns>シリアライズした文字列.</returns>
		public override string Serialize()
		{
			// The body is built by hand in a fixed key order. The three bool arrays go through
			// Serialize_Arr with (true, false), while nonce and signature are wrapped in quotes
			// with no escaping. With the default fields this looks like
			// {"uid":0,"result":0,"mission":...,"friend":0,}.
			return null
				+ "{"
				+     "\"uid\":" + m_uid + ","
				+     "\"result\":" + m_result + ","
				+     "\"mission\":" + aParam.Serialize_Arr( m_mission, true, false ) + ","
				+     "\"life\":" + m_life + ","
				+     "\"itembox\":" + aParam.Serialize_Arr( m_itembox, true, false ) + ","
				+     "\"moneybox\":" + aParam.Serialize_Arr( m_moneybox, true, false ) + ","
				+     "\"nonce\":\"" + m_nonce + "\","
				+     "\"signature\":\"" + m_signature + "\","
				+     "\"friend\":" + m_friend + ","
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
