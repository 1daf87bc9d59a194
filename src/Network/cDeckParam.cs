/*
 * Keeps a deck as one array of unsigned samurai numbers under the key Samurai. The array starts
 * empty, and Deserialize swaps in a newly read one.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cDeckParam : aParam {
		private uint[] m_Samurai = new uint[ 0 ];

		public cDeckParam() {
		}
		public uint[] Samurai { get{ return m_Samurai; } set{ m_Samurai = value; } }

		public override string Serialize() {
			return "{\"Samurai\":" + Serialize_Arr( m_Samurai, false, false ) + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_Samurai = Deserialize_Arr<uint>( GetList( dict, "Samurai", false ) );
		}
	}
}
