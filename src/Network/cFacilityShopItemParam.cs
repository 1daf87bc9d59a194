/*
 * Describes one item on sale in a facility shop: what is sold and how many, the price and
 * currency, when the offer ends, and a nested list of item entries. Serialize writes the nine
 * fields as JSON-style object text. Deserialize reads each field back under the same key, building
 * DetailItems as cItemParam objects through Deserialize_ObjectArr.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cFacilityShopItemParam : aParam {
		private uint m_ID;
		private uint m_ItemCategory;
		private uint m_ItemID;
		private uint m_ItemCount;
		/// <summary>
		/// Count is a signed int kept next to the unsigned ItemCount. The two are separate fields,
		/// and neither method derives one from the other.
		/// </summary>
		private int m_Count;
		private int m_Price;
		private string m_EndAt;
		/// <summary>
		/// DetailItems starts as an empty array, so a fresh instance doesn't hold null here until a
		/// setter assigns it.
		/// </summary>
		private cItemParam[] m_DetailItems = new cItemParam[ 0 ];
		private int m_Currency;

		public cFacilityShopItemParam() {
		}
		public uint ID { get{ return m_ID; } set{ m_ID = value; } }
		public uint ItemCategory { get{ return m_ItemCategory; } set{ m_ItemCategory = value; } }
		public uint ItemID { get{ return m_ItemID; } set{ m_ItemID = value; } }
		public uint ItemCount { get{ return m_ItemCount; } set{ m_ItemCount = value; } }
		public int Count { get{ return m_Count; } set{ m_Count = value; } }
		public int Price { get{ return m_Price; } set{ m_Price = value; } }
		public string EndAt { get{ return m_EndAt; } set{ m_EndAt = value; } }
		public cItemParam[] DetailItems { get{ return m_DetailItems; } set{ m_DetailItems = value; } }
		public int Currency { get{ return m_Currency; } set{ m_Currency = value; } }

		public override string Serialize() {
			return "{\"ID\":" + m_ID + ",\"ItemCategory\":" + m_ItemCategory + ",\"ItemID\":" + m_ItemID + ",\"ItemCount\":" + m_ItemCount + ",\"Count\":" + m_Count + ",\"Price\":" + m_Price + ",\"EndAt\":\"" + m_EndAt + "\",\"DetailItems\":" + Serialize_ObjectArr( m_DetailItems ) + ",\"Currency\":" + m_Currency + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_ID = Cast<uint>( dict, "ID" );
			m_ItemCategory = Cast<uint>( dict, "ItemCategory" );
			m_ItemID = Cast<uint>( dict, "ItemID" );
			m_ItemCount = Cast<uint>( dict, "ItemCount" );
			m_Count = Cast<int>( dict, "Count" );
			m_Price = Cast<int>( dict, "Price" );
			m_EndAt = GetString( dict, "EndAt" );
			m_DetailItems = Deserialize_ObjectArr<cItemParam>( GetList( dict, "DetailItems", false ), false );
			m_Currency = Cast<int>( dict, "Currency" );
		}
	}
}
