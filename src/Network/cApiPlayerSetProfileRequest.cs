
namespace Samurai.Network
{
	/// <summary>
	/// プレイヤー自己紹介文更新
	/// </summary>
	public class cApiPlayerSetProfileRequest : aApiRequest
	{
		/// <summary>
		/// リクエストのリトライ回数
		/// </summary>
		private static readonly int REQUEST_COUNT = 1;

		/// <summary>
		/// API名
		/// </summary>
		private static readonly string API_NAME = "PlayerSetProfile";

		/// <summary>
		/// APIパス
		/// </summary>
		private static readonly string API_PATH = "api/v1/player/profile";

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
			// Must stay paired with cApiPlayerSetProfileResponse.
			return new cApiPlayerSetProfileResponse ();
		}

        /// <summary>
        /// 自己紹介文（128文字以内）
        /// </summary>
        private string m_comment;

        /// <summary>
        /// 自己紹介文（128文字以内）
        /// </summary>
        public string comment { get { return this.m_comment; } set { this.m_comment = value; } }

        /// <summary>
        /// シリアライズ
        /// </summary>
        public override string Serialize()
        {
            string json = string.Empty;
            json += "{";
            // Nothing here checks the 128-character limit given in the field comment. ToString is
            // called on m_comment, so comment must be non-null before Serialize.
            json += "\"comment\":\"" + this.m_comment.ToString() + "\",";
            json += "}";

            return json;
        }

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		public override string GetQueryString()
		{
			// The comment travels in the POST body, not in a query string.
			return null;
		}
	}
}
