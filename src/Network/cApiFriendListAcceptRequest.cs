/*
 * Describes a POST to the friend acceptlist endpoint, which answers several friend requests in one
 * call. The caller sets the player_id array and a single accept flag, and Serialize writes both
 * into the JSON body. The reply goes into cApiFriendListAcceptResponse. GetQueryString returns
 * null for this request.
 */
namespace Samurai.Network
{
	/// <summary>
	/// フレンド申請の一括承認リクエスト.
	/// </summary>
	public class cApiFriendListAcceptRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "FriendListAccept";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/friend/acceptlist";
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

		/// <summary>
		/// Starts as an empty array, so Serialize has an array to pass even when no ids were set.
		/// </summary>
		private uint[] m_player_id = new uint[0];
		public uint[] player_id { get { return m_player_id; } set { m_player_id = value; } }
		private bool m_accept;
		public bool accept { get { return m_accept; } set { m_accept = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiFriendListAcceptResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// aParam.Serialize_Arr turns the id array into text. accept is written by hand as
			// lowercase true or false, because bool's ToString gives True or False.
			return null
				+ "{"
				+ "\"player_id\":" + aParam.Serialize_Arr(m_player_id, false, false) + ","
				+ "\"accept\":" + (m_accept ? "true" : "false") + ","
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
