
namespace Samurai.Network
{
	/// <summary>
	/// プレイヤー名更新
	/// </summary>
	public class cApiPlayerSetNameRequest : aApiRequest
	{
		/// <summary>
		/// リクエストのリトライ回数
		/// </summary>
		private static readonly int REQUEST_COUNT = 1;

		/// <summary>
		/// API名
		/// </summary>
		private static readonly string API_NAME = "PlayerSetName";

		/// <summary>
		/// APIパス
		/// </summary>
		private static readonly string API_PATH = "api/v1/player/name";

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
			// Must stay paired with cApiPlayerSetNameResponse, which returns the stored name.
			return new cApiPlayerSetNameResponse ();
		}

        /// <summary>
        /// プレイヤー名
        /// </summary>
        private string m_name;

        /// <summary>
        /// プレイヤー名
        /// </summary>
        public string name { get { return this.m_name; } set { this.m_name = value; } }

        /// <summary>
        /// シリアライズ
        /// </summary>
        public override string Serialize()
        {
            string json = string.Empty;
            json += "{";
            // The name is placed between quotes as-is. ToString is called on m_name, so name must
            // be set before Serialize, or it throws.
            json += "\"name\":\"" + this.m_name.ToString() + "\",";
            json += "}";

            return json;
        }

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		public override string GetQueryString()
		{
			// The name travels in the POST body, not in a query string.
			return null;
		}
	}
}
