/*
 * Describes the authenticated POST to api/v1/multi/begin on the game server. The caller sets the
 * numeric fields and a commands array, Serialize writes them as one JSON object, and
 * createResponseData returns a cApiMultiBeginResponse to parse the reply.
 */
namespace Samurai.Network
{
	/// <summary>
	/// マルチプレイ開始リクエスト.
	/// </summary>
	public class cApiMultiBeginRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "MultiBegin";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/multi/begin";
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

		private int m_room;
		public int room { get { return m_room; } set { m_room = value; } }
		private int m_id;
		public int id { get { return m_id; } set { m_id = value; } }
		private int m_deck;
		public int deck { get { return m_deck; } set { m_deck = value; } }
		/// <summary>
		/// This is a signed int here, while cApiKunoichiSetRequest and
		/// cApiKunoichiWeaponEquipRequest send kunoichi as uint.
		/// </summary>
		private int m_kunoichi;
		public int kunoichi { get { return m_kunoichi; } set { m_kunoichi = value; } }
		private uint m_boost;
		public uint boost { get { return m_boost; } set { m_boost = value; } }
		/// <summary>
		/// Starts empty, so Serialize has an array to pass even if the caller never assigns
		/// commands.
		/// </summary>
		private int[] m_commands = new int[0];
		public int[] commands { get { return m_commands; } set { m_commands = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiMultiBeginResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// Numbers are written unquoted in a fixed key order, and commands goes through
			// aParam.Serialize_Arr with both flags false. For example, room 5, id 1, deck 0,
			// kunoichi 2 and boost 0 give
			// {"room":5,"id":1,"deck":0,"kunoichi":2,"boost":0,"commands":…,}, where the array
			// text comes from Serialize_Arr.
			return null
				+ "{"
				+ "\"room\":" + m_room + ","
				+ "\"id\":" + m_id + ","
				+ "\"deck\":" + m_deck + ","
				+ "\"kunoichi\":" + m_kunoichi + ","
				+ "\"boost\":" + m_boost + ","
				+ "\"commands\":" + aParam.Serialize_Arr(m_commands, false, false) + ","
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
