/*
 * Carries a slot machine setup: seven arrays of item entries, seven arrays of flags, and the
 * counts and play cost that go with them. Serialize writes every field as JSON-style object text,
 * and Deserialize fills each field from the dictionary under the same key, so a key renamed in one
 * method must be renamed in the other. DrumCount is stored next to all seven drum arrays, but
 * neither method uses it to skip any of them, so all seven are always written and read.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cCasinoSlotParam : aParam {
		private int m_DrumCount;
		/// <summary>
		/// Each drum array starts empty rather than null, so a fresh instance has an array to hand
		/// to Serialize_ObjectArr. Setters and Deserialize can still store any array here.
		/// </summary>
		private cItemParam[] m_Drum1 = new cItemParam[ 0 ];
		private cItemParam[] m_Drum2 = new cItemParam[ 0 ];
		private cItemParam[] m_Drum3 = new cItemParam[ 0 ];
		private cItemParam[] m_Drum4 = new cItemParam[ 0 ];
		private cItemParam[] m_Drum5 = new cItemParam[ 0 ];
		private cItemParam[] m_Drum6 = new cItemParam[ 0 ];
		private cItemParam[] m_Drum7 = new cItemParam[ 0 ];
		/// <summary>
		/// The flag arrays Up1 to Up7 are kept apart from the drum arrays. Nothing here ties their
		/// lengths to each other or to DrumUpCount.
		/// </summary>
		private bool[] m_Up1 = new bool[ 0 ];
		private bool[] m_Up2 = new bool[ 0 ];
		private bool[] m_Up3 = new bool[ 0 ];
		private bool[] m_Up4 = new bool[ 0 ];
		private bool[] m_Up5 = new bool[ 0 ];
		private bool[] m_Up6 = new bool[ 0 ];
		private bool[] m_Up7 = new bool[ 0 ];
		private int m_DrumUpCount;
		private int m_PlayCost;

		public cCasinoSlotParam() {
		}
		public int DrumCount { get{ return m_DrumCount; } set{ m_DrumCount = value; } }
		public cItemParam[] Drum1 { get{ return m_Drum1; } set{ m_Drum1 = value; } }
		public cItemParam[] Drum2 { get{ return m_Drum2; } set{ m_Drum2 = value; } }
		public cItemParam[] Drum3 { get{ return m_Drum3; } set{ m_Drum3 = value; } }
		public cItemParam[] Drum4 { get{ return m_Drum4; } set{ m_Drum4 = value; } }
		public cItemParam[] Drum5 { get{ return m_Drum5; } set{ m_Drum5 = value; } }
		public cItemParam[] Drum6 { get{ return m_Drum6; } set{ m_Drum6 = value; } }
		public cItemParam[] Drum7 { get{ return m_Drum7; } set{ m_Drum7 = value; } }
		public bool[] Up1 { get{ return m_Up1; } set{ m_Up1 = value; } }
		public bool[] Up2 { get{ return m_Up2; } set{ m_Up2 = value; } }
		public bool[] Up3 { get{ return m_Up3; } set{ m_Up3 = value; } }
		public bool[] Up4 { get{ return m_Up4; } set{ m_Up4 = value; } }
		public bool[] Up5 { get{ return m_Up5; } set{ m_Up5 = value; } }
		public bool[] Up6 { get{ return m_Up6; } set{ m_Up6 = value; } }
		public bool[] Up7 { get{ return m_Up7; } set{ m_Up7 = value; } }
		public int DrumUpCount { get{ return m_DrumUpCount; } set{ m_DrumUpCount = value; } }
		public int PlayCost { get{ return m_PlayCost; } set{ m_PlayCost = value; } }

		/// <summary>
		/// The drum arrays go through Serialize_ObjectArr and the flag arrays through Serialize_Arr
		/// with its first flag true. cDeckParam and cIntimateParam make the same Serialize_Arr call
		/// with false for their integer arrays.
		/// </summary>
		public override string Serialize() {
			return "{\"DrumCount\":" + m_DrumCount + ",\"Drum1\":" + Serialize_ObjectArr( m_Drum1 ) + ",\"Drum2\":" + Serialize_ObjectArr( m_Drum2 ) + ",\"Drum3\":" + Serialize_ObjectArr( m_Drum3 ) + ",\"Drum4\":" + Serialize_ObjectArr( m_Drum4 ) + ",\"Drum5\":" + Serialize_ObjectArr( m_Drum5 ) + ",\"Drum6\":" + Serialize_ObjectArr( m_Drum6 ) + ",\"Drum7\":" + Serialize_ObjectArr( m_Drum7 ) + ",\"Up1\":" + Serialize_Arr( m_Up1, true, false ) + ",\"Up2\":" + Serialize_Arr( m_Up2, true, false ) + ",\"Up3\":" + Serialize_Arr( m_Up3, true, false ) + ",\"Up4\":" + Serialize_Arr( m_Up4, true, false ) + ",\"Up5\":" + Serialize_Arr( m_Up5, true, false ) + ",\"Up6\":" + Serialize_Arr( m_Up6, true, false ) + ",\"Up7\":" + Serialize_Arr( m_Up7, true, false ) + ",\"DrumUpCount\":" + m_DrumUpCount + ",\"PlayCost\":" + m_PlayCost + ",}";
		}

		/// <summary>
		/// Reads the fields in the same order Serialize writes them. Each array field is
		/// overwritten by the helper's result, so arrays set before the call don't survive it.
		/// </summary>
		public override void Deserialize( Dictionary<string,object> dict ) {
			m_DrumCount = Cast<int>( dict, "DrumCount" );
			m_Drum1 = Deserialize_ObjectArr<cItemParam>( GetList( dict, "Drum1", false ), false );
			m_Drum2 = Deserialize_ObjectArr<cItemParam>( GetList( dict, "Drum2", false ), false );
			m_Drum3 = Deserialize_ObjectArr<cItemParam>( GetList( dict, "Drum3", false ), false );
			m_Drum4 = Deserialize_ObjectArr<cItemParam>( GetList( dict, "Drum4", false ), false );
			m_Drum5 = Deserialize_ObjectArr<cItemParam>( GetList( dict, "Drum5", false ), false );
			m_Drum6 = Deserialize_ObjectArr<cItemParam>( GetList( dict, "Drum6", false ), false );
			m_Drum7 = Deserialize_ObjectArr<cItemParam>( GetList( dict, "Drum7", false ), false );
			m_Up1 = Deserialize_Arr<bool>( GetList( dict, "Up1", false ) );
			m_Up2 = Deserialize_Arr<bool>( GetList( dict, "Up2", false ) );
			m_Up3 = Deserialize_Arr<bool>( GetList( dict, "Up3", false ) );
			m_Up4 = Deserialize_Arr<bool>( GetList( dict, "Up4", false ) );
			m_Up5 = Deserialize_Arr<bool>( GetList( dict, "Up5", false ) );
			m_Up6 = Deserialize_Arr<bool>( GetList( dict, "Up6", false ) );
			m_Up7 = Deserialize_Arr<bool>( GetList( dict, "Up7", false ) );
			m_DrumUpCount = Cast<int>( dict, "DrumUpCount" );
			m_PlayCost = Cast<int>( dict, "PlayCost" );
		}
	}
}
