/*
 * Holds one real-money purchase entry and converts it to and from the server's JSON; all six
 * values are unsigned and stored exactly as read.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	/// <summary>
	/// A real-money purchase item: category, gems given, bonus gems, price and bonus limit.
	/// </summary>
	public class cShopPurchaseParam : aParam {
		private uint m_ID;
		private uint m_Category;
		private uint m_Number;
		private uint m_Addition;
		private uint m_Price;
		private uint m_Bonus;

		public cShopPurchaseParam() {
		}
		public uint ID { get{ return m_ID; } set{ m_ID = value; } }
		public uint Category { get{ return m_Category; } set{ m_Category = value; } }
		public uint Number { get{ return m_Number; } set{ m_Number = value; } }
		public uint Addition { get{ return m_Addition; } set{ m_Addition = value; } }
		public uint Price { get{ return m_Price; } set{ m_Price = value; } }
		public uint Bonus { get{ return m_Bonus; } set{ m_Bonus = value; } }

		public override string Serialize() {
			// Writes the keys in the order Deserialize reads them, so adding a field means
			// changing both methods and adding its property.
			return "{\"ID\":" + m_ID + ",\"Category\":" + m_Category + ",\"Number\":" + m_Number + ",\"Addition\":" + m_Addition + ",\"Price\":" + m_Price + ",\"Bonus\":" + m_Bonus + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_ID = Cast<uint>( dict, "ID" );
			m_Category = Cast<uint>( dict, "Category" );
			m_Number = Cast<uint>( dict, "Number" );
			m_Addition = Cast<uint>( dict, "Addition" );
			// Price is unsigned here, unlike the signed Price of the gem and money shop items.
			m_Price = Cast<uint>( dict, "Price" );
			m_Bonus = Cast<uint>( dict, "Bonus" );
		}
	}
}
