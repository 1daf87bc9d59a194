/*
 * Describes an authenticated POST to the Game server at api/v1/battle/end and expects a
 * cApiBattleEndResponse. Callers fill uid, result, the two status arrays, bonus_ratio, nonce and
 * signature, and Serialize writes them into one JSON body, with numbers unquoted and nonce and
 * signature quoted.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 戦闘終了リクエスト.
	/// </summary>
	public class cApiBattleEndRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "BattleEnd";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/battle/end";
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
		private uint m_result;
		public uint result { get { return m_result; } set { m_result = value; } }
		/// <summary>
		/// Starts as an empty array rather than null, so Serialize has an array to hand to
		/// aParam.Serialize_Arr until a caller assigns one.
		/// </summary>
		private uint[] m_samurai_status = new uint[0];
		public uint[] samurai_status { get { return m_samurai_status; } set { m_samurai_status = value; } }
		private uint[] m_enemy_status = new uint[0];
		public uint[] enemy_status { get { return m_enemy_status; } set { m_enemy_status = value; } }
		private uint m_bonus_ratio;
		public uint bonus_ratio { get { return m_bonus_ratio; } set { m_bonus_ratio = value; } }
		private string m_nonce;
		public string nonce { get { return m_nonce; } set { m_nonce = value; } }
		private string m_signature;
		public string signature { get { return m_signature; } set { m_signature = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiBattleEndResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// Numeric fields are appended through ToString, so uid 12 and result 1 give
			// "uid":12,"result":1; the two arrays go through aParam.Serialize_Arr with both flags
			// false and are inserted unquoted.
			return null
				+ "{"
				+ "\"uid\":" + m_uid + ","
				+ "\"result\":" + m_result + ","
				+ "\"samurai_status\":" + aParam.Serialize_Arr(m_samurai_status, false, false) + ","
				+ "\"enemy_status\":" + aParam.Serialize_Arr(m_enemy_status, false, false) + ","
				+ "\"bonus_ratio\":" + m_bonus_ratio + ","
				+ "\"nonce\":\"" + m_nonce + "\","
				+ "\"signature\":\"" + m_signature + "\","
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
