
namespace Samurai.Network
{
	/// <summary>
	/// オプション設定更新
	/// </summary>
	public class cApiOptionParamSetRequest : aApiRequest
	{
		/// <summary>
		/// リクエストのリトライ回数
		/// </summary>
		private static readonly int REQUEST_COUNT = 1;

		/// <summary>
		/// API名
		/// </summary>
		private static readonly string API_NAME = "OptionParamSet";

		/// <summary>
		/// APIパス
		/// </summary>
		private static readonly string API_PATH = "api/v1/common/optionset";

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
			// Must stay paired with cApiOptionParamSetResponse, which parses the reply to this
			// POST.
			return new cApiOptionParamSetResponse ();
		}

        /// <summary>
        /// [OPT]オプション情報
        /// </summary>
        private cOptionParam m_Param;

        /// <summary>
        /// [OPT]オプション情報
        /// </summary>
        public cOptionParam Param { get { return this.m_Param; } set { this.m_Param = value; } }

        /// <summary>
        /// シリアライズ
        /// </summary>
        public override string Serialize ()
        {
            // The body is built by string concatenation, with a comma written after each field in
            // the same way as the other POST requests here.
            string json = string.Empty;
            json += "{";
            // A null Param is written as the JSON literal null rather than left out, so the
            // "Param" key is always present in the body.
            json += "\"Param\":" + (this.m_Param != null ? this.m_Param.Serialize() : "null") + ",";
            json += "}";

            return json;
        }

		/// <summary>
		/// クエリストリング取得
		/// </summary>
		public override string GetQueryString()
		{
			// A POST carries its data in the body, so no query string is built.
			return null;
		}
	}
}
