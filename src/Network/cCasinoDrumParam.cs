/*
 * Wraps one list of item entries under the key slots. The array starts empty, and Deserialize
 * replaces it with a new array built from the dictionary's slots list.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cCasinoDrumParam : aParam {
		private cItemParam[] m_slots = new cItemParam[ 0 ];

		public cCasinoDrumParam() {
		}
		public cItemParam[] slots { get{ return m_slots; } set{ m_slots = value; } }

		public override string Serialize() {
			return "{\"slots\":" + Serialize_ObjectArr( m_slots ) + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_slots = Deserialize_ObjectArr<cItemParam>( GetList( dict, "slots", false ), false );
		}
	}
}
