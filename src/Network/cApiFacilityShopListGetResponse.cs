/*
 * Reads the reply that lists the medal store's shops. Deserialize fills the result code, the
 * ShopList of cFacilityShopParam entries and the inherited Notices list from one parsed
 * dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// メダルストアのショップ一覧取得レスポンス.
	/// </summary>
	public class cApiFacilityShopListGetResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		/// <summary>
		/// Starts as an empty array, so ShopList is not null before Deserialize runs.
		/// </summary>
		private cFacilityShopParam[] m_ShopList = new cFacilityShopParam[0];
		public cFacilityShopParam[] ShopList { get { return m_ShopList; } set { m_ShopList = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_ShopList = aParam.Deserialize_ObjectArr<cFacilityShopParam>(aParam.GetList(dict, "ShopList", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
