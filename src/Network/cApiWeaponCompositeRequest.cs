/*
 * Describes the POST to api/v1/weapon/compo on the Game server. The caller sets the target weapon,
 * the material array and the two campaign flags, and Serialize writes them into one JSON object
 * string. The reply is read into the cApiWeaponCompositeResponse from createResponseData.
 * GetQueryString returns null, because nothing travels in the URL.
 */
namespace Samurai.Network
{
	/// <summary>
	/// 武器の合成リクエスト.
	/// </summary>
	public class cApiWeaponCompositeRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "WeaponComposite";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/weapon/compo";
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

		private uint m_weapon;
		public uint weapon { get { return m_weapon; } set { m_weapon = value; } }
		/// <summary>
		/// Starts as an empty array, so Serialize has an array to pass to the helper before any
		/// materials are set.
		/// </summary>
		private uint[] m_material = new uint[0];
		public uint[] material { get { return m_material; } set { m_material = value; } }
		private bool m_campaign_success;
		public bool campaign_success { get { return m_campaign_success; } set { m_campaign_success = value; } }
		private bool m_campaign_discount;
		public bool campaign_discount { get { return m_campaign_discount; } set { m_campaign_discount = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiWeaponCompositeResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// The material array is turned into text by aParam.Serialize_Arr, the only field here
			// not written inline. The two flags are spelled as lowercase true/false by hand, since
			// bool.ToString gives True/False. Example: weapon 8 gives an object starting
			// {"weapon":8,"material":.
			return null
				+ "{"
				+ "\"weapon\":" + m_weapon + ","
				+ "\"material\":" + aParam.Serialize_Arr(m_material, false, false) + ","
				+ "\"campaign_success\":" + (m_campaign_success ? "true" : "false") + ","
				+ "\"campaign_discount\":" + (m_campaign_discount ? "true" : "false") + ","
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
