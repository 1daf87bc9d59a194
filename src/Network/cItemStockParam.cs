/*
 * Holds one shop stock slot: the item's category, id and count, its currency and price, a sold-out
 * flag and the slot number. Serialize writes these as JSON-style object text, and Deserialize
 * reads each back under the same key.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cItemStockParam : aParam {
		private int m_Category;
		private uint m_ID;
		private uint m_Count;
		/// <summary>
		/// Currency is a signed int while Price is unsigned, and each is cast to its own type on
		/// read.
		/// </summary>
		private int m_Currency;
		private uint m_Price;
		private bool m_Soldout;
		private uint m_Slot;

		public cItemStockParam() {
		}
		public int Category { get{ return m_Category; } set{ m_Category = value; } }
		public uint ID { get{ return m_ID; } set{ m_ID = value; } }
		public uint Count { get{ return m_Count; } set{ m_Count = value; } }
		public int Currency { get{ return m_Currency; } set{ m_Currency = value; } }
		public uint Price { get{ return m_Price; } set{ m_Price = value; } }
		public bool Soldout { get{ return m_Soldout; } set{ m_Soldout = value; } }
		public uint Slot { get{ return m_Slot; } set{ m_Slot = value; } }

		public override string Serialize() {
			// Soldout is written as bare true or false, and every other field is a number written
			// without quotes.
			return "{\"Category\":" + m_Category + ",\"ID\":" + m_ID + ",\"Count\":" + m_Count + ",\"Currency\":" + m_Currency + ",\"Price\":" + m_Price + ",\"Soldout\":" + ( m_Soldout ? "true" : "false" ) + ",\"Slot\":" + m_Slot + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_Category = Cast<int>( dict, "Category" );
			m_ID = Cast<uint>( dict, "ID" );
			m_Count = Cast<uint>( dict, "Count" );
			m_Currency = Cast<int>( dict, "Currency" );
			m_Price = Cast<uint>( dict, "Price" );
			m_Soldout = Cast<bool>( dict, "Soldout" );
			m_Slot = Cast<uint>( dict, "Slot" );
		}
	}
}
