/*
 * Holds a market item update's count, cost and currency as plain numbers and moves them to and
 * from JSON under the keys UpdateCount, Cost and Currency.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cMarketItemsUpdateParam : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number	ベースクラス
			UpdateCount	UInt32	0	
			Cost	UInt32	1	
			Currency	Int32	2
		*/
		private uint m_UpdateCount;
		private uint m_Cost;
		/// <summary>
		/// Currency is signed, unlike the other two fields, so it is read with Cast&lt;int&gt;, and
		/// a negative value is written with its minus sign.
		/// </summary>
		private int m_Currency;

		public uint UpdateCount { get { return m_UpdateCount; } set { m_UpdateCount = value; } }
		public uint Cost { get { return m_Cost; } set { m_Cost = value; } }
		public int Currency { get { return m_Currency; } set { m_Currency = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			json += "\"UpdateCount\":" + m_UpdateCount.ToString() + ",";
			json += "\"Cost\":" + m_Cost.ToString() + ",";
			json += "\"Currency\":" + m_Currency.ToString() + ",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			m_UpdateCount = Cast<uint>(dict, "UpdateCount");
			m_Cost = Cast<uint>(dict, "Cost");
			m_Currency = Cast<int>(dict, "Currency");
		}
	}
}
