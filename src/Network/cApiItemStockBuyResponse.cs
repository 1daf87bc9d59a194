/*
 * Holds the market purchase reply. Deserialize parses code into eCode and reads the bought Items
 * as cItemParam objects. It reads kunoichi as plain uint values and the money, gem and gem_free
 * totals with Cast<uint>, then reads the Notices list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 市場での購入レスポンス.
	/// </summary>
	public class cApiItemStockBuyResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private cItemParam[] m_Items = new cItemParam[0];
		public cItemParam[] Items { get { return m_Items; } set { m_Items = value; } }
		private uint[] m_kunoichi = new uint[0];
		public uint[] kunoichi { get { return m_kunoichi; } set { m_kunoichi = value; } }
		private uint m_money;
		public uint money { get { return m_money; } set { m_money = value; } }
		/// <summary>
		/// gem and gem_free are read from separate keys and kept apart; nothing here adds them
		/// together.
		/// </summary>
		private uint m_gem;
		public uint gem { get { return m_gem; } set { m_gem = value; } }
		private uint m_gem_free;
		public uint gem_free { get { return m_gem_free; } set { m_gem_free = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_Items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "Items", false), false);
			// kunoichi is a flat list of numbers, so it goes through Deserialize_Arr rather than
			// the object-array reader.
			m_kunoichi = aParam.Deserialize_Arr<uint>(aParam.GetList(dict, "kunoichi", false));
			m_money = aParam.Cast<uint>(dict, "money");
			m_gem = aParam.Cast<uint>(dict, "gem");
			m_gem_free = aParam.Cast<uint>(dict, "gem_free");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
