
namespace Samurai.Network
{
	/// <summary>
	/// オプション情報取得
	/// </summary>
	public class cApiOptionParamGetRequest : aApiRequest
	{
		/// <summary>
		/// リクエストのリトライ回数
		/// </summary>
		private static readonly int REQUEST_COUNT = 1;

		/// <summary>
		/// API名
		/// </summary>
		private static readonly string API_NAME = "OptionParamGet";

		/// <summary>
		/// APIパス
		/// </summary>
		private static readonly string API_PATH = "api/v1/common/optionget";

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
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;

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
			// Each request creates its matching response type, and the reply is deserialized into
			// that object. The two classes must stay paired.
			return new cApiOptionParamGetResponse ();
		}

		/// <summary>
		/// シリアライズ
		/// </summary>
		public override string Serialize()
		{
			// This is a GET with no body, so there is nothing to serialize and null is returned.
			return null;
		}

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		public override string GetQueryString()
		{
			// Returns an empty string, not null, like the other GET requests here. The POST
			// requests return null instead.
			return string.Empty;
		}
	}
}
