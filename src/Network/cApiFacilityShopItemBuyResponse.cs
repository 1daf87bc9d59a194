/*
 * Reads the server's reply to a medal store purchase. From one parsed dictionary, Deserialize
 * fills the result code, the granted Items and a uint array under Kunoichi. It also fills the
 * Money, Gem, Gem_free and Medal balances, the shop's ItemList, PresentCount and the inherited
 * Notices list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// メダルストアでの購入レスポンス.
	/// </summary>
	public class cApiFacilityShopItemBuyResponse : aApiResponse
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
		/// The three arrays start empty, so Items, Kunoichi and ItemList are not null before
		/// Deserialize runs.
		/// </summary>
		private cItemParam[] m_Items = new cItemParam[0];
		public cItemParam[] Items { get { return m_Items; } set { m_Items = value; } }
		private uint[] m_Kunoichi = new uint[0];
		public uint[] Kunoichi { get { return m_Kunoichi; } set { m_Kunoichi = value; } }
		private uint m_Money;
		public uint Money { get { return m_Money; } set { m_Money = value; } }
		private uint m_Gem;
		public uint Gem { get { return m_Gem; } set { m_Gem = value; } }
		private uint m_Gem_free;
		public uint Gem_free { get { return m_Gem_free; } set { m_Gem_free = value; } }
		private uint m_Medal;
		public uint Medal { get { return m_Medal; } set { m_Medal = value; } }
		private cFacilityShopItemParam[] m_ItemList = new cFacilityShopItemParam[0];
		public cFacilityShopItemParam[] ItemList { get { return m_ItemList; } set { m_ItemList = value; } }
		private int m_PresentCount;
		public int PresentCount { get { return m_PresentCount; } set { m_PresentCount = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_Items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "Items", false), false);
			m_Kunoichi = aParam.Deserialize_Arr<uint>(aParam.GetList(dict, "Kunoichi", false));
			// Each scalar is read by key through aParam.Cast with the field's own type: uint for
			// the four balances and int for PresentCount.
			m_Money = aParam.Cast<uint>(dict, "Money");
			m_Gem = aParam.Cast<uint>(dict, "Gem");
			m_Gem_free = aParam.Cast<uint>(dict, "Gem_free");
			m_Medal = aParam.Cast<uint>(dict, "Medal");
			m_ItemList = aParam.Deserialize_ObjectArr<cFacilityShopItemParam>(aParam.GetList(dict, "ItemList", false), false);
			m_PresentCount = aParam.Cast<int>(dict, "PresentCount");
			// Notices is the only list here read with both flags true; every other list in this
			// method passes false for both.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
