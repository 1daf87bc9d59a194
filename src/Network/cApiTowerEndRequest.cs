/*
 * Describes the POST to api/v1/tower/end on the Game server, with an authentication check. The
 * caller sets TowerId, Uid, Success, Nonce and Signature, and Serialize turns them into a JSON
 * object string. GetQueryString returns null, because nothing goes in the URL. createResponseData
 * hands back a fresh cApiTowerEndResponse for the reply to be read into.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 塔の挑戦終了リクエスト.
	/// </summary>
	public class cApiTowerEndRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "TowerEnd";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/tower/end";
		public override string apiPath { get { return API_PATH; } }

		/// <summary> サーバーの種別 </summary>
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		public override eServerType serverType { get { return SERVER_TYPE; } }

		/// <summary> 認証チェック </summary>
		private static readonly bool AUTH_CHECK = true;
		public override bool authCheck { get { return AUTH_CHECK; } }

		/// <summary> http method </summary>
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		private uint m_TowerId;
		public uint TowerId { get { return m_TowerId; } set { m_TowerId = value; } }
		private uint m_Uid;
		public uint Uid { get { return m_Uid; } set { m_Uid = value; } }
		private bool m_Success;
		public bool Success { get { return m_Success; } set { m_Success = value; } }
		private string m_Nonce;
		public string Nonce { get { return m_Nonce; } set { m_Nonce = value; } }
		private string m_Signature;
		public string Signature { get { return m_Signature; } set { m_Signature = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiTowerEndResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// Concatenating onto null gives an empty string, so the text starts at the brace.
			// Booleans are written by hand because bool.ToString yields True/False. Example:
			// TowerId 3, Uid 7, Success true, Nonce "n" and Signature "s" give
			// {"TowerId":3,"Uid":7,"Success":true,"Nonce":"n","Signature":"s",}.
			return null
				+ "{"
				+ "\"TowerId\":" + m_TowerId + ","
				+ "\"Uid\":" + m_Uid + ","
				+ "\"Success\":" + (m_Success ? "true" : "false") + ","
				+ "\"Nonce\":\"" + m_Nonce + "\","
				+ "\"Signature\":\"" + m_Signature + "\","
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
