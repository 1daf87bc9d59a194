/*
 * Holds the market stock update reply. Deserialize parses code and builds param from the nested
 * param hash. It then reads gem and gem_free with Cast<uint>, the item list as cItemStockParam
 * objects, and the Notices list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 市場の在庫更新レスポンス.
	/// </summary>
	public class cApiItemStockUpdateResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private cMarketItemsUpdateParam m_param;
		public cMarketItemsUpdateParam param { get { return m_param; } set { m_param = value; } }
		private uint m_gem;
		public uint gem { get { return m_gem; } set { m_gem = value; } }
		private uint m_gem_free;
		public uint gem_free { get { return m_gem_free; } set { m_gem_free = value; } }
		private cItemStockParam[] m_item = new cItemStockParam[0];
		public cItemStockParam[] item { get { return m_item; } set { m_item = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// param is created just before its own Deserialize call, so after this method it
			// always refers to a new object, even if one was set before.
			m_param = new cMarketItemsUpdateParam();
			m_param.Deserialize(aParam.GetHash(dict, "param"));
			m_gem = aParam.Cast<uint>(dict, "gem");
			m_gem_free = aParam.Cast<uint>(dict, "gem_free");
			m_item = aParam.Deserialize_ObjectArr<cItemStockParam>(aParam.GetList(dict, "item", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
