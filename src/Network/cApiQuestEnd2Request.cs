/*
 * Builds the request sent when a quest map ends. A caller fills the properties, Serialize writes
 * them into a JSON-style body in a fixed key order, and createResponseData supplies the
 * cApiQuestEnd2Response object for the reply. The static constants fix the route, a request count
 * of one, the game server type, authentication checking and POST. GetQueryString yields null, so
 * every parameter travels in the Serialize body. The array fields start as empty arrays, so an
 * array that is never set is written as whatever Serialize_Arr produces for zero elements, not as
 * null.
 */
namespace Samurai.Network
{
    /// <summary>
    /// クエスト対応 : クエスト終了リクエスト.
    /// </summary>
    public class cApiQuestEnd2Request : aApiRequest
    {
        /// <summary> リクエスト回数 </summary>
        private static readonly int REQUEST_COUNT = 1;
        /// <summary> API名 </summary>
        private static readonly string API_NAME = "QuestEnd2";
        /// <summary> ApiPath </summary>
        private static readonly string API_PATH = "api/v1/quest/endmap";
        /// <summary> サーバーの種別 </summary>
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        /// <summary> resultMessageがERROR以外の場合、通信エラーとして扱うかどうか </summary>
        private static readonly bool AUTH_CHECK = true;
        /// <summary> http method </summary>
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        /// <summary>
        /// リトライ回数を返す.
        /// </summary>
        public override int retryCount { get { return REQUEST_COUNT; } }
        /// <summary>
        /// APIの名前を返す.
        /// </summary>
        public override string apiName { get { return API_NAME; } }
        /// <summary>
        /// エンドポイントのURIを返す.
        /// </summary>
        public override string apiPath { get { return API_PATH; } }
        /// <summary>
        /// 通信するサーバーの種別を返す.
        /// </summary>
        public override eServerType serverType { get { return SERVER_TYPE; } }
        /// <summary>
        /// 認証チェックが必要かどうかを返す.
        /// </summary>
        public override bool authCheck { get { return AUTH_CHECK; } }
        /// <summary>
        /// リクエストメソッド.
        /// </summary>
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        /// <summary> ユーザID </summary>
        private uint m_uid;
        /// <summary> 結果フラグ </summary>
        private uint m_result;
        /// <summary> ミッション情報 </summary>
        private bool[] m_mission = new bool[] { };
        /// <summary> ライフ </summary>
        private int m_life;
        /// <summary> 宝箱[上] </summary>
        private bool[] m_itembox = new bool[] { };
        /// <summary> 宝箱[下] </summary>
        private bool[] m_moneybox = new bool[] { };
        /// <summary> nonce </summary>
        private string m_nonce;
        /// <summary> 署名 </summary>
        private string m_signature;
        /// <summary> 友情ポイントを追加数を設定する.</summary>
		private uint m_friend;
        /// <summary> 単発宝箱２個目 </summary>
        private bool[] m_itembox2 = new bool[] { };
        /// <summary> 単発宝箱３個目 </summary>
        private bool[] m_itembox3 = new bool[] { };
        /// <summary> 完了したエリアマップID </summary>
        private uint[] m_map = new uint[] { };
        /// <summary> ゲートのフラグ</summary>
        private int m_gateflag;
        /// <summary>
        /// Each call creates a new cApiQuestEnd2Response instance; none is cached here.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            return new cApiQuestEnd2Response();
        }

        /// <summary>
        /// These properties store and return references exactly as given. An array assigned to
        /// mission, itembox, itembox2, itembox3, moneybox or map is not copied, so changing it
        /// after assignment changes what Serialize later writes. Assigning null replaces the
        /// empty-array default.
        /// </summary>
        public uint uid { set { m_uid = value; } get { return m_uid; } }
        public uint result { set { m_result = value; } get { return m_result; } }
        public bool[] mission { set { m_mission = value; } get { return m_mission; } }
        public int life { set { m_life = value; } get { return m_life; } }
        public bool[] itembox { set { m_itembox = value; } get { return m_itembox; } }
        public bool[] itembox2 { set { m_itembox2 = value; } get { return m_itembox2; } }
        public bool[] itembox3 { set { m_itembox3 = value; } get { return m_itembox3; } }
        public bool[] moneybox { set { m_moneybox = value; } get { return m_moneybox; } }
        /// <summary>
        /// nonce and signature are the only values Serialize wraps in quotes; every other value is
        /// written as a bare number or as array text.
        /// </summary>
        public string nonce { set { m_nonce = value; } get { return m_nonce; } }
        public string signature { set { m_signature = value; } get { return m_signature; } }
        public uint friend { set { m_friend = value; } get { return m_friend; } }
        public uint[] map { set { m_map = value; } get { return m_map; } }
        public int gateflag { set { m_gateflag = value; } get { return m_gateflag; } }

		/// <summary>
		/// シリアライズ処理. Dictionary型のデータをAPIリクエストで送信する文字列にする.
		/// </summary>
		/// <returns>シリアライズした文字列.</returns>
		public override string Serialize()
		{
			// Starting with null works because C# string concatenation treats null as empty, so
			// the result begins at "{". Keys always appear in this order. The bool arrays all pass
			// true, false to Serialize_Arr, while map passes false, false. For example, uid 7 and
			// result 1 give a body that begins {"uid":7,"result":1,"mission": followed by the
			// mission array text.
			return null
				+ "{"
				+     "\"uid\":" + m_uid + ","
				+     "\"result\":" + m_result + ","
				+     "\"mission\":" + aParam.Serialize_Arr( m_mission, true, false ) + ","
				+     "\"life\":" + m_life + ","
				+     "\"itembox\":" + aParam.Serialize_Arr( m_itembox, true, false ) + ","
                +     "\"itembox2\":" + aParam.Serialize_Arr(m_itembox2, true, false) + ","
                +     "\"itembox3\":" + aParam.Serialize_Arr(m_itembox3, true, false) + ","
				+     "\"moneybox\":" + aParam.Serialize_Arr( m_moneybox, true, false ) + ","
				+     "\"nonce\":\"" + m_nonce + "\","
				+     "\"signature\":\"" + m_signature + "\","
				+     "\"friend\":" + m_friend + ","
				+     "\"map\":" + aParam.Serialize_Arr( m_map, false, false ) + ","
				+     "\"gateflag\":" + m_gateflag + ","
                + "}"
				;
		}

		/// <summary>
		/// パラメータをクエリ文字列として返す
		/// </summary>
		public override string GetQueryString()
		{
			// No query parameters are produced; the whole payload is the POST body that Serialize
			// builds.
			return null;
		}

	}
}
