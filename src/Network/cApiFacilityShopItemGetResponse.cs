/*
 * Reads the reply that lists a medal store's items. Deserialize fills the result code, the
 * ItemList of cFacilityShopItemParam entries and the inherited Notices list from one parsed
 * dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// メダルストアの商品取得レスポンス.
	/// </summary>
	public class cApiFacilityShopItemGetResponse : aApiResponse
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
		/// Starts as an empty array, so ItemList is not null before Deserialize runs.
		/// </summary>
		private cFacilityShopItemParam[] m_ItemList = new cFacilityShopItemParam[0];
		public cFacilityShopItemParam[] ItemList { get { return m_ItemList; } set { m_ItemList = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_ItemList = aParam.Deserialize_ObjectArr<cFacilityShopItemParam>(aParam.GetList(dict, "ItemList", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
