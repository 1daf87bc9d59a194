
namespace Samurai.Network
{
	/// <summary>
	/// プレゼント受け取り
	/// </summary>
	public class cApiPresentGetRequest : aApiRequest
	{
		/// <summary>
		/// リクエストのリトライ回数
		/// </summary>
		private static readonly int REQUEST_COUNT = 1;

		/// <summary>
		/// API名
		/// </summary>
		private static readonly string API_NAME = "PresentGet";

		/// <summary>
		/// APIパス
		/// </summary>
		private static readonly string API_PATH = "api/v1/present/get";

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
			// Must stay paired with cApiPresentGetResponse, which returns the claimed items and
			// the updated balances.
			return new cApiPresentGetResponse ();
		}

        /// <summary>
        /// 対象プレゼントRIDリスト
        /// </summary>
        private string[] m_Rid = new string[0];

        /// <summary>
        /// 対象プレゼントRIDリスト
        /// </summary>
        public string[] Rid { get { return this.m_Rid; } set { this.m_Rid = value; } }

        /// <summary>
        /// シリアライズ
        /// </summary>
        public override string Serialize()
        {
            string json = string.Empty;
            json += "{";
            // Rid is written as a JSON array. It defaults to an empty array, so a request where
            // Rid was never set sends an empty list, not null.
            json += "\"Rid\":" + aParam.Serialize_Arr(this.m_Rid, false, true) + ",";
            json += "}";

            // The IDs of the gifts to claim travel in the POST body only.
            return json;
        }

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		public override string GetQueryString()
		{
			// A POST has no query string, so null is returned.
			return null;
		}
	}
}
