/*
 * Tracks one mission's progress (ID, count, clear flag, acquisition flag and category) and
 * converts it to and from JSON under the same five keys.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cMissionParam : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number	ベースクラス
			ID	UInt32	0	
			Count	Int32	1	
			Clear	Boolean	2	
			Acquisition	Boolean	3	
			Category	Int32	4
		*/
		private uint m_ID;
		private int m_Count;
		private bool m_Clear;
		private bool m_Acquisition;
		private int m_Category;

		public uint ID { get { return m_ID; } set { m_ID = value; } }
		public int Count { get { return m_Count; } set { m_Count = value; } }
		public bool Clear { get { return m_Clear; } set { m_Clear = value; } }
		public bool Acquisition { get { return m_Acquisition; } set { m_Acquisition = value; } }
		public int Category { get { return m_Category; } set { m_Category = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			json += "\"ID\":" + m_ID.ToString() + ",";
			json += "\"Count\":" + m_Count.ToString() + ",";
			// The flags are spelled out as lowercase true and false because bool.ToString gives
			// True and False, which are not JSON literals.
			json += "\"Clear\":" + ((m_Clear == false) ? "false" : "true") + ",";
			json += "\"Acquisition\":" + ((m_Acquisition == false) ? "false" : "true") + ",";
			json += "\"Category\":" + m_Category.ToString() + ",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			m_ID = Cast<uint>(dict, "ID");
			m_Count = Cast<int>(dict, "Count");
			// Clear and Acquisition are read back with Cast<bool>, which matches the literals
			// written by Serialize.
			m_Clear = Cast<bool>(dict, "Clear");
			m_Acquisition = Cast<bool>(dict, "Acquisition");
			m_Category = Cast<int>(dict, "Category");
		}
	}
}
