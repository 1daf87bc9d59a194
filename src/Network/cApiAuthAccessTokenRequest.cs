/*
 * Describes the access token call: one POST to the auth server that needs no token of its own,
 * sending device_id and secret_key as JSON, with the reply read by cApiAuthAccessTokenResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// アクセストークン取得リクエスト.
	/// </summary>
	public class cApiAuthAccessTokenRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		/// <summary>
		/// retryCount is 1, so the request is sent once.
		/// </summary>
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "AuthAccessToken";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/auth/accesstoken";
		public override string apiPath { get { return API_PATH; } }

		/// <summary> サーバーの種別 </summary>
		private static readonly eServerType SERVER_TYPE = eServerType.Auth;
		public override eServerType serverType { get { return SERVER_TYPE; } }

		/// <summary> 認証チェック </summary>
		private static readonly bool AUTH_CHECK = false;
		public override bool authCheck { get { return AUTH_CHECK; } }

		/// <summary> http method </summary>
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		/// <summary>
		/// POST, so the body comes from Serialize and the query string is null.
		/// </summary>
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		/// <summary>
		/// Serialize writes both fields as they stand; null becomes an empty string.
		/// </summary>
		private string m_device_id;
		public string device_id { get { return m_device_id; } set { m_device_id = value; } }
		private string m_secret_key;
		public string secret_key { get { return m_secret_key; } set { m_secret_key = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiAuthAccessTokenResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// Concatenating onto null starts from an empty string; each value is placed between
			// quotes as given.
			return null
				+ "{"
				+ "\"device_id\":\"" + m_device_id + "\","
				+ "\"secret_key\":\"" + m_secret_key + "\","
				+ "}"
				;
		}

		/// <summary> GETのクエリ文字列を返す </summary>
		public override string GetQueryString()
		{
			return null;
		}
	}
}
