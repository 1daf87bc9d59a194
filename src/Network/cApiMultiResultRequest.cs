/*
 * Describes the authenticated POST to api/v1/multi/result on the game server. It carries numeric
 * fields, a success flag, two object arrays and two strings, which Serialize lays out as one JSON
 * object; the reply is read by cApiMultiResultResponse.
 */
namespace Samurai.Network
{
	/// <summary>
	/// マルチプレイ結果送信リクエスト.
	/// </summary>
	public class cApiMultiResultRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "MultiResult";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/multi/result";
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

		private uint m_uid;
		public uint uid { get { return m_uid; } set { m_uid = value; } }
		/// <summary>
		/// Serialize writes this as lowercase true or false by hand, because plain concatenation of
		/// a C# bool would give True or False.
		/// </summary>
		private bool m_success;
		public bool success { get { return m_success; } set { m_success = value; } }
		private int m_Continue;
		public int Continue { get { return m_Continue; } set { m_Continue = value; } }
		private int m_hp;
		public int hp { get { return m_hp; } set { m_hp = value; } }
		private cItemParam[] m_items = new cItemParam[0];
		public cItemParam[] items { get { return m_items; } set { m_items = value; } }
		/// <summary>
		/// Uses the element type cMultiBattleRewardParam, while items uses cItemParam; both start
		/// empty and pass through aParam.Serialize_ObjectArr.
		/// </summary>
		private cMultiBattleRewardParam[] m_rewards = new cMultiBattleRewardParam[0];
		public cMultiBattleRewardParam[] rewards { get { return m_rewards; } set { m_rewards = value; } }
		private string m_nonce;
		public string nonce { get { return m_nonce; } set { m_nonce = value; } }
		private string m_signature;
		public string signature { get { return m_signature; } set { m_signature = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiMultiResultResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// Numbers go in unquoted, the two arrays through aParam.Serialize_ObjectArr, and nonce
			// and signature inside double quotes as given; a null string concatenates as empty, so
			// an unset nonce yields "nonce":"".
			return null
				+ "{"
				+ "\"uid\":" + m_uid + ","
				+ "\"success\":" + (m_success ? "true" : "false") + ","
				+ "\"Continue\":" + m_Continue + ","
				+ "\"hp\":" + m_hp + ","
				+ "\"items\":" + aParam.Serialize_ObjectArr(m_items) + ","
				+ "\"rewards\":" + aParam.Serialize_ObjectArr(m_rewards) + ","
				+ "\"nonce\":\"" + m_nonce + "\","
				+ "\"signature\":\"" + m_signature + "\","
				+ "}"
				;
		}

		/// <summary> GETのクエリ文字列を返す </summary>
		public override string GetQueryString()
		{
			// Returns a null query string, because all the data goes in the POST body.
			return null;
		}
	}
}
