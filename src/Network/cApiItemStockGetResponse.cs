/*
 * Holds the market stock reply. Deserialize parses code and reads the item list into
 * cItemStockParam objects. It keeps time as a raw string, builds a cMarketItemsUpdateParam from
 * the nested param hash, then reads Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 市場の在庫取得レスポンス.
	/// </summary>
	public class cApiItemStockGetResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private cItemStockParam[] m_item = new cItemStockParam[0];
		public cItemStockParam[] item { get { return m_item; } set { m_item = value; } }
		private string m_time;
		public string time { get { return m_time; } set { m_time = value; } }
		private cMarketItemsUpdateParam m_param;
		public cMarketItemsUpdateParam param { get { return m_param; } set { m_param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_item = aParam.Deserialize_ObjectArr<cItemStockParam>(aParam.GetList(dict, "item", false), false);
			m_time = aParam.GetString(dict, "time");
			// A fresh cMarketItemsUpdateParam is created on each Deserialize and filled from the
			// sub-dictionary that GetHash returns, so any earlier param object is replaced rather
			// than updated.
			m_param = new cMarketItemsUpdateParam();
			m_param.Deserialize(aParam.GetHash(dict, "param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
