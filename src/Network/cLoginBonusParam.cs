/*
 * Describes a login bonus as one nested cItemParam plus two unsigned counts, Number and Campaign,
 * converted to and from JSON through aParam.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cLoginBonusParam : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number	ベースクラス
			Item	ItemParam	0	
			Number	UInt32	1	
			Campaign	UInt32	2
		*/
		private cItemParam m_Item;
		private uint m_Number;
		private uint m_Campaign;

		public cItemParam Item { get { return m_Item; } set { m_Item = value; } }
		public uint Number { get { return m_Number; } set { m_Number = value; } }
		public uint Campaign { get { return m_Campaign; } set { m_Campaign = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			// Item is nested as its own JSON object; a null Item, as on a fresh instance, is
			// written as the literal null.
			json += "\"Item\":" + ((m_Item != null) ? m_Item.Serialize() : "null") + ",";
			json += "\"Number\":" + m_Number.ToString() + ",";
			json += "\"Campaign\":" + m_Campaign.ToString() + ",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			// Item
			m_Item = new cItemParam();
			// Deserialize always creates a new cItemParam before filling it from the "Item"
			// sub-dictionary, so after this call Item is never null.
			m_Item.Deserialize( GetHash( dict, "Item" ) );
			m_Number = Cast<uint>(dict, "Number");
			m_Campaign = Cast<uint>(dict, "Campaign");
		}
	}
}
