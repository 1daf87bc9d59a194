/*
 * Holds one shop item and converts it to and from the server's JSON, using the same six keys in
 * both directions; Count and Price are read as signed int while the identifiers are unsigned.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	/// <summary>
	/// A gem or money shop item: what it gives (category, item, unit), how many may be bought and its price.
	/// </summary>
	public class cShopItemParam : aParam {
		private uint m_ID;
		private uint m_ItemCategory;
		private uint m_ItemID;
		private uint m_Unit;
		private int m_Count;
		private int m_Price;

		public cShopItemParam() {
		}
		public uint ID { get{ return m_ID; } set{ m_ID = value; } }
		public uint ItemCategory { get{ return m_ItemCategory; } set{ m_ItemCategory = value; } }
		public uint ItemID { get{ return m_ItemID; } set{ m_ItemID = value; } }
		public uint Unit { get{ return m_Unit; } set{ m_Unit = value; } }
		public int Count { get{ return m_Count; } set{ m_Count = value; } }
		public int Price { get{ return m_Price; } set{ m_Price = value; } }

		public override string Serialize() {
			// Keys are written in the order Deserialize reads them, so the two lists should be
			// edited together.
			return "{\"ID\":" + m_ID + ",\"ItemCategory\":" + m_ItemCategory + ",\"ItemID\":" + m_ItemID + ",\"Unit\":" + m_Unit + ",\"Count\":" + m_Count + ",\"Price\":" + m_Price + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_ID = Cast<uint>( dict, "ID" );
			m_ItemCategory = Cast<uint>( dict, "ItemCategory" );
			m_ItemID = Cast<uint>( dict, "ItemID" );
			m_Unit = Cast<uint>( dict, "Unit" );
			// Count and Price are signed, so a negative value from the server is kept as given.
			m_Count = Cast<int>( dict, "Count" );
			m_Price = Cast<int>( dict, "Price" );
		}
	}
}
