/*
 * Describes an authenticated POST to the Game server's debug route api/v1/debug/questunlock
 * carrying a start_id and end_id pair, answered by a cApiDebugQuestUnlockResponse. Route settings
 * are static readonly values returned by the aApiRequest overrides, and the caller sets both ids
 * before Serialize runs.
 */
namespace Samurai.Network
{
	/// <summary>
	/// クエスト解放(デバッグ)リクエスト.
	/// </summary>
	public class cApiDebugQuestUnlockRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "DebugQuestUnlock";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/debug/questunlock";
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

		private int m_start_id;
		public int start_id { get { return m_start_id; } set { m_start_id = value; } }
		private int m_end_id;
		public int end_id { get { return m_end_id; } set { m_end_id = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiDebugQuestUnlockResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// Both ints are written unquoted exactly as given, with no range check here; start_id
			// 10 and end_id 20 give {"start_id":10,"end_id":20,}.
			return null
				+ "{"
				+ "\"start_id\":" + m_start_id + ","
				+ "\"end_id\":" + m_end_id + ","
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
