namespace Samurai.Network
{
    /// <summary>
    /// クエスト対応 : クエスト中ジャンプリクエスト.
    /// </summary>
    public class cApiQuestJumpRequest : aApiRequest
    {
        /// <summary> リクエスト回数 </summary>
        private static readonly int REQUEST_COUNT = 1;
        /// <summary> API名 </summary>
        private static readonly string API_NAME = "QuestJump";
        /// <summary> ApiPath </summary>
        private static readonly string API_PATH = "api/v1/quest/jumpmap";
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
        /// <summary> ミッション情報 </summary>
        private bool[] m_mission = new bool[] { };
        /// <summary> 宝箱[上]1 </summary>
        private bool[] m_itembox = new bool[] { };
        /// <summary> 宝箱[上]2 </summary>
        private bool[] m_itembox2 = new bool[] { };
        /// <summary> 宝箱[上]3 </summary>
        private bool[] m_itembox3 = new bool[] { };
        /// <summary> 宝箱[下] </summary>
        private bool[] m_moneybox = new bool[] { };
        /// <summary> nonce </summary>
        private string m_nonce;
        /// <summary> 署名 </summary>
        private string m_signature;
        /// <summary> 完了したエリアマップID </summary>
        private uint[] m_map = new uint[] { };
        /// <summary> ゲートのフラグ</summary>
        private int m_gateflag;
        /// <summary> ジャンプ先のマップID</summary>
        private int m_id;
        /// <summary>
        /// The reply to this request is parsed as a cApiQuestJumpResponse.
        /// </summary>
        public override aApiResponse createResponseData()
        {
            // A fresh response object is created for every call.
            return new cApiQuestJumpResponse();
        }

        /// <summary>
        /// ユーザID
        /// </summary>
        public uint uid { set { m_uid = value; } get { return m_uid; } }

        /// <summary>
        /// ミッション情報
        /// </summary>
        public bool[] mission { set { m_mission = value; } get { return m_mission; } }

        /// <summary>
		/// 宝箱(影)1つ目
        /// </summary>
        public bool[] itembox { set { m_itembox = value; } get { return m_itembox; } }

        /// <summary>
		/// 宝箱(影)2つ目
        /// </summary>
        public bool[] itembox2 { set { m_itembox2 = value; } get { return m_itembox2; } }

        /// <summary>
		/// 宝箱(影)3つ目
        /// </summary>
        public bool[] itembox3 { set { m_itembox3 = value; } get { return m_itembox3; } }
        /// <summary>
		/// 宝箱(色彩)
        /// </summary>
        public bool[] moneybox { set { m_moneybox = value; } get { return m_moneybox; } }

        /// <summary>
        /// nonce
        /// </summary>
        public string nonce { set { m_nonce = value; } get { return m_nonce; } }

        /// <summary>
        /// 署名
        /// </summary>
        public string signature { set { m_signature = value; } get { return m_signature; } }

        /// <summary>
        /// 完了したエリアマップID
        /// </summary>
        public uint[] map { set { m_map = value; } get { return m_map; } }

        /// <summary>
        /// ゲートのフラグを設定する.
        /// </summary>
        public int gateflag { set { m_gateflag = value; } get { return m_gateflag; } }

        /// <summary>
        /// マップIDを設定する.
        /// </summary>
        public int id { set { m_id = value; } get { return m_id; } }

        /// <summary>
        /// シリアライズ処理. Dictionary型のデータをAPIリクエストで送信する文字列にする.
        /// </summary>
        /// <returns>シリアライズした文字列.</returns>
        public override string Serialize()
        {
            // This body follows cApiQuestEnd2Request but has no result, life or friend fields, and
            // adds id at the end. The bool arrays use (true, false) and map uses (false, false).
            // Concatenation starts from null, which C# treats as empty, and nonce and signature
            // are quoted with no escaping. With the defaults the body ends in
            // ..."gateflag":0,"id":0,}.
            return null
                + "{"
                + "\"uid\":" + m_uid + ","
                + "\"mission\":" + aParam.Serialize_Arr(m_mission, true, false) + ","
                + "\"itembox\":" + aParam.Serialize_Arr(m_itembox, true, false) + ","
                + "\"itembox2\":" + aParam.Serialize_Arr(m_itembox2, true, false) + ","
                + "\"itembox3\":" + aParam.Serialize_Arr(m_itembox3, true, false) + ","
                + "\"moneybox\":" + aParam.Serialize_Arr(m_moneybox, true, false) + ","
                + "\"nonce\":\"" + m_nonce + "\","
                + "\"signature\":\"" + m_signature + "\","
                + "\"map\":" + aParam.Serialize_Arr(m_map, false, false) + ","
                + "\"gateflag\":" + m_gateflag + ","
                + "\"id\":" + m_id + ","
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
