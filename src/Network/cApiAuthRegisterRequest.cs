/*
 * Describes a POST to the Auth server at api/v1/auth/register that sends udid and secret_key and
 * expects a cApiAuthRegisterResponse carrying a device_id. Route settings are static readonly
 * values returned by the aApiRequest overrides, and callers set udid and secret_key before
 * Serialize runs.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 端末登録リクエスト.
	/// </summary>
	public class cApiAuthRegisterRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "AuthRegister";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/auth/register";
		public override string apiPath { get { return API_PATH; } }

		/// <summary> サーバーの種別 </summary>
		private static readonly eServerType SERVER_TYPE = eServerType.Auth;
		public override eServerType serverType { get { return SERVER_TYPE; } }

		/// <summary> 認証チェック </summary>
		private static readonly bool AUTH_CHECK = false;
		public override bool authCheck { get { return AUTH_CHECK; } }

		/// <summary> http method </summary>
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		private string m_udid;
		public string udid { get { return m_udid; } set { m_udid = value; } }
		private string m_secret_key;
		public string secret_key { get { return m_secret_key; } set { m_secret_key = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiAuthRegisterResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// For udid "a" and secret_key "b" this returns {"udid":"a","secret_key":"b",} with the
			// comma kept before the closing brace; the values are inserted without escaping.
			return null
				+ "{"
				+ "\"udid\":\"" + m_udid + "\","
				+ "\"secret_key\":\"" + m_secret_key + "\","
				+ "}"
				;
		}

		/// <summary> GETのクエリ文字列を返す </summary>
		public override string GetQueryString()
		{
			// Returns null, as the other POST requests in this document do, whereas the GET
			// requests shown return string.Empty.
			return null;
		}
	}
}
