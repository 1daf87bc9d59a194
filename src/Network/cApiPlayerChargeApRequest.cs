
namespace Samurai.Network
{
	/// <summary>
	/// AP回復
	/// </summary>
	public class cApiPlayerChargeApRequest : aApiRequest
	{
		/// <summary>
		/// リクエストのリトライ回数
		/// </summary>
		private static readonly int REQUEST_COUNT = 1;

		/// <summary>
		/// API名
		/// </summary>
		private static readonly string API_NAME = "PlayerChargeAp";

		/// <summary>
		/// APIパス
		/// </summary>
		private static readonly string API_PATH = "api/v1/player/charge";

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
			// Must stay paired with cApiPlayerChargeApResponse, which carries the AP and gem
			// values after the refill.
			return new cApiPlayerChargeApResponse ();
		}

        /// <summary>
        /// シリアライズ
        /// </summary>
        public override string Serialize()
        {
            // The refill takes no parameters, but an empty JSON object is still sent as the POST
            // body.
            string json = string.Empty;
            json += "{";
            json += "}";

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
