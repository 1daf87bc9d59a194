/*
 * Holds a facility's id, level and amount, and converts them to JSON-style text and back from a
 * dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cFacilityParam : aParam {
		private int m_ID;
		private byte m_Level;
		private uint m_Amount;

		public cFacilityParam() {
		}
		public int ID { get{ return m_ID; } set{ m_ID = value; } }
		public byte Level { get{ return m_Level; } set{ m_Level = value; } }
		public uint Amount { get{ return m_Amount; } set{ m_Amount = value; } }

		public override string Serialize() {
			return "{\"ID\":" + m_ID + ",\"Level\":" + m_Level + ",\"Amount\":" + m_Amount + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_ID = Cast<int>( dict, "ID" );
			// Level is read as byte, so the field only holds 0 to 255, while Amount is read as
			// unsigned.
			m_Level = Cast<byte>( dict, "Level" );
			m_Amount = Cast<uint>( dict, "Amount" );
		}
	}
}
