/*
 * Holds the catalog as nine uint arrays, one for each kind of entry, and converts them to and from
 * JSON. Serialize writes every array under its own key in a fixed order. Deserialize reads the
 * same keys back and replaces each array with the result.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	/// <summary>
	/// The catalog: one flag list a kind, as bit words (the same form as the quest flags).
	/// </summary>
	public class cBookParam : aParam {
		/// <summary>
		/// Every array starts empty rather than null, so a fresh instance can be serialized before
		/// any data has been loaded.
		/// </summary>
		private uint[] m_Samurai = new uint[ 0 ];
		private uint[] m_Weapon = new uint[ 0 ];
		private uint[] m_Enemy = new uint[ 0 ];
		private uint[] m_BoostItem = new uint[ 0 ];
		private uint[] m_MobileItem = new uint[ 0 ];
		private uint[] m_EquipItem = new uint[ 0 ];
		private uint[] m_MaterialItem = new uint[ 0 ];
		private uint[] m_SamuraiParts = new uint[ 0 ];
		private uint[] m_WeaponProgressItem = new uint[ 0 ];

		/// <summary>
		/// Nothing to set up, because every field has its own initializer.
		/// </summary>
		public cBookParam() {
		}
		public uint[] Samurai { get{ return m_Samurai; } set{ m_Samurai = value; } }
		public uint[] Weapon { get{ return m_Weapon; } set{ m_Weapon = value; } }
		public uint[] Enemy { get{ return m_Enemy; } set{ m_Enemy = value; } }
		public uint[] BoostItem { get{ return m_BoostItem; } set{ m_BoostItem = value; } }
		public uint[] MobileItem { get{ return m_MobileItem; } set{ m_MobileItem = value; } }
		public uint[] EquipItem { get{ return m_EquipItem; } set{ m_EquipItem = value; } }
		public uint[] MaterialItem { get{ return m_MaterialItem; } set{ m_MaterialItem = value; } }
		public uint[] SamuraiParts { get{ return m_SamuraiParts; } set{ m_SamuraiParts = value; } }
		public uint[] WeaponProgressItem { get{ return m_WeaponProgressItem; } set{ m_WeaponProgressItem = value; } }

		public override string Serialize() {
			// Each array is written through Serialize_Arr with the same two flags, and the key
			// names here must match the ones Deserialize reads. Renaming one side alone would lose
			// that kind on the round trip.
			return "{\"Samurai\":" + Serialize_Arr( m_Samurai, false, false ) + ",\"Weapon\":" + Serialize_Arr( m_Weapon, false, false ) + ",\"Enemy\":" + Serialize_Arr( m_Enemy, false, false ) + ",\"BoostItem\":" + Serialize_Arr( m_BoostItem, false, false ) + ",\"MobileItem\":" + Serialize_Arr( m_MobileItem, false, false ) + ",\"EquipItem\":" + Serialize_Arr( m_EquipItem, false, false ) + ",\"MaterialItem\":" + Serialize_Arr( m_MaterialItem, false, false ) + ",\"SamuraiParts\":" + Serialize_Arr( m_SamuraiParts, false, false ) + ",\"WeaponProgressItem\":" + Serialize_Arr( m_WeaponProgressItem, false, false ) + ",}";
		}

		/// <summary>
		/// Each assignment replaces the array as a whole, so whatever the dictionary yields for a
		/// key becomes that kind's complete list.
		/// </summary>
		public override void Deserialize( Dictionary<string,object> dict ) {
			m_Samurai = Deserialize_Arr<uint>( GetList( dict, "Samurai", false ) );
			m_Weapon = Deserialize_Arr<uint>( GetList( dict, "Weapon", false ) );
			m_Enemy = Deserialize_Arr<uint>( GetList( dict, "Enemy", false ) );
			m_BoostItem = Deserialize_Arr<uint>( GetList( dict, "BoostItem", false ) );
			m_MobileItem = Deserialize_Arr<uint>( GetList( dict, "MobileItem", false ) );
			m_EquipItem = Deserialize_Arr<uint>( GetList( dict, "EquipItem", false ) );
			m_MaterialItem = Deserialize_Arr<uint>( GetList( dict, "MaterialItem", false ) );
			m_SamuraiParts = Deserialize_Arr<uint>( GetList( dict, "SamuraiParts", false ) );
			m_WeaponProgressItem = Deserialize_Arr<uint>( GetList( dict, "WeaponProgressItem", false ) );
		}
	}
}
