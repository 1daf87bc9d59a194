
namespace Samurai.Network
{
	/// <summary>
	/// PVPバトル処理
	/// </summary>
	public class cApiPvpBattleRequest : aApiRequest
	{
		/// <summary>
		/// リクエストのリトライ回数
		/// </summary>
		private static readonly int REQUEST_COUNT = 1;

		/// <summary>
		/// API名
		/// </summary>
		private static readonly string API_NAME = "PvpBattle";

		/// <summary>
		/// APIパス
		/// </summary>
		private static readonly string API_PATH = "api/v1/pvp/battle";

		/// <summary>
		/// サーバー種別
		/// </summary>
		private static readonly eServerType SERVER_TYPE = eServerType.Game;

		/// <summary>
		/// プレイヤー認証チェックを行うかどうか
		/// </summary>
		private static readonly bool AUTH_CHECK = true;

		/// <summary>
		/// HTTPメソッド
		/// </summary>
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		/// <summary>
		/// リクエストのリトライ回数
		/// </summary>
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary>
		/// API名
		/// </summary>
		public override string apiName { get { return API_NAME; } }

		/// <summary>
		/// APIパス
		/// </summary>
		public override string apiPath { get { return API_PATH; } }

		/// <summary>
		/// サーバー種別
		/// </summary>
		public override eServerType serverType { get { return SERVER_TYPE; } }

		/// <summary>
		/// プレイヤー認証チェックを行うかどうか
		/// </summary>
		public override bool authCheck { get { return AUTH_CHECK; } }

        /// <summary>
        /// HTTPメソッド
        /// </summary>
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		/// <summary>
		/// インスタンス生成
		/// </summary>
		/// <returns></returns>
		public override aApiResponse createResponseData ()
		{
			// Must stay paired with cApiPvpBattleResponse, which carries the result, rankings and
			// rewards.
			return new cApiPvpBattleResponse ();
		}

        /// <summary>
        /// 暗号化したユーザIDとポイントと戦略
        /// </summary>
        private string m_EncryptedData;

        /// <summary>
        /// 暗号化したユーザIDとポイントと戦略
        /// </summary>
        public string EncryptedData { get { return this.m_EncryptedData; } set { this.m_EncryptedData = value; } }

        /// <summary>
        /// シリアライズ
        /// </summary>
        public override string Serialize()
        {
            string json = string.Empty;
            json += "{";
            // EncryptedData is sent as an opaque string inside quotes and is produced elsewhere.
            // ToString is called on it, so it must be set before Serialize.
            json += "\"EncryptedData\":\"" + this.m_EncryptedData.ToString() + "\",";
            json += "}";

            return json;
        }

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		public override string GetQueryString()
		{
			// The battle data travels in the POST body, not in a query string.
			return null;
		}
	}
}
