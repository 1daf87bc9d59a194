/*
 * Holds one samurai record and converts it to and from the server's JSON. Deserialize fills every
 * field from a MiniJSON dictionary through the aParam helpers, reading arrays with GetList and
 * Deserialize_Arr. Serialize writes the same keys back in the same order as JSON text. The only
 * adjustment is the equip array, which is padded to at least six slots; every other value is
 * stored as read.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	/// <summary>
	/// A samurai as the server sends it: serial, master ID, equipped weapon serial (0 = none),
	/// growth, training, command levels, the six equip slots and the additive stats.
	/// </summary>
	public class cSamuraiParam : aParam {
		/// <summary> Number of equip slots a samurai has. </summary>
		public const int EQUIP_SLOT_COUNT = 6;

		private uint m_Serial;
		private uint m_ID;
		private uint m_Weapon;
		private byte m_Type;
		private byte m_Level;
		private uint m_Exp;
		private byte m_Rank;
		private uint m_Parts;
		private int m_Team;
		private byte m_Luck;
		private uint m_Training;
		/// <summary>
		/// Kept as the text the server sent; nothing here parses it.
		/// </summary>
		private string m_TrainingFinish;
		private byte m_EquipComp;
		/// <summary>
		/// Start as empty arrays rather than null, so readers get length 0 before Deserialize; the
		/// two come from separate lists, so nothing here keeps their lengths equal.
		/// </summary>
		private byte[] m_CommandLevel = new byte[ 0 ];
		private uint[] m_CommandExp = new uint[ 0 ];
		/// <summary>
		/// Starts with six false slots, so a default-built record can be indexed by slot just like
		/// a deserialized one.
		/// </summary>
		private bool[] m_Equip = new bool[ EQUIP_SLOT_COUNT ];
		private bool m_Star5Action;
		private int m_CustomCommand;
		private int m_aHP;
		private int m_aMP;
		private int m_aAtk;
		private int m_aDef;
		private int m_aMAtk;
		private int m_aMDef;
		private int m_aAgi;
		private int m_aLuck;
		private int m_aFaith;
		private int m_aCare;

		public cSamuraiParam() {
		}
		public uint Serial { get{ return m_Serial; } set{ m_Serial = value; } }
		public uint ID { get{ return m_ID; } set{ m_ID = value; } }
		public uint Weapon { get{ return m_Weapon; } set{ m_Weapon = value; } }
		public byte Type { get{ return m_Type; } set{ m_Type = value; } }
		public byte Level { get{ return m_Level; } set{ m_Level = value; } }
		public uint Exp { get{ return m_Exp; } set{ m_Exp = value; } }
		public byte Rank { get{ return m_Rank; } set{ m_Rank = value; } }
		public uint Parts { get{ return m_Parts; } set{ m_Parts = value; } }
		public int Team { get{ return m_Team; } set{ m_Team = value; } }
		public byte Luck { get{ return m_Luck; } set{ m_Luck = value; } }
		public uint Training { get{ return m_Training; } set{ m_Training = value; } }
		public string TrainingFinish { get{ return m_TrainingFinish; } set{ m_TrainingFinish = value; } }
		public byte EquipComp { get{ return m_EquipComp; } set{ m_EquipComp = value; } }
		public byte[] CommandLevel { get{ return m_CommandLevel; } set{ m_CommandLevel = value; } }
		public uint[] CommandExp { get{ return m_CommandExp; } set{ m_CommandExp = value; } }
		public bool[] Equip { get{ return m_Equip; } set{ m_Equip = value; } }
		public bool Star5Action { get{ return m_Star5Action; } set{ m_Star5Action = value; } }
		public int CustomCommand { get{ return m_CustomCommand; } set{ m_CustomCommand = value; } }
		public int aHP { get{ return m_aHP; } set{ m_aHP = value; } }
		public int aMP { get{ return m_aMP; } set{ m_aMP = value; } }
		public int aAtk { get{ return m_aAtk; } set{ m_aAtk = value; } }
		public int aDef { get{ return m_aDef; } set{ m_aDef = value; } }
		public int aMAtk { get{ return m_aMAtk; } set{ m_aMAtk = value; } }
		public int aMDef { get{ return m_aMDef; } set{ m_aMDef = value; } }
		public int aAgi { get{ return m_aAgi; } set{ m_aAgi = value; } }
		public int aLuck { get{ return m_aLuck; } set{ m_aLuck = value; } }
		public int aFaith { get{ return m_aFaith; } set{ m_aFaith = value; } }
		public int aCare { get{ return m_aCare; } set{ m_aCare = value; } }

		public override string Serialize() {
			// Keys appear in the same order Deserialize reads them; TrainingFinish is placed
			// between quotes as it is, Star5Action as a true/false literal and the arrays through
			// Serialize_Arr.
			return "{\"Serial\":" + m_Serial + ",\"ID\":" + m_ID + ",\"Weapon\":" + m_Weapon + ",\"Type\":" + m_Type + ",\"Level\":" + m_Level + ",\"Exp\":" + m_Exp + ",\"Rank\":" + m_Rank + ",\"Parts\":" + m_Parts + ",\"Team\":" + m_Team + ",\"Luck\":" + m_Luck + ",\"Training\":" + m_Training + ",\"TrainingFinish\":\"" + m_TrainingFinish + "\",\"EquipComp\":" + m_EquipComp + ",\"CommandLevel\":" + Serialize_Arr( m_CommandLevel, false, false ) + ",\"CommandExp\":" + Serialize_Arr( m_CommandExp, false, false ) + ",\"Equip\":" + Serialize_Arr( m_Equip, true, false ) + ",\"Star5Action\":" + ( m_Star5Action ? "true" : "false" ) + ",\"CustomCommand\":" + m_CustomCommand + ",\"aHP\":" + m_aHP + ",\"aMP\":" + m_aMP + ",\"aAtk\":" + m_aAtk + ",\"aDef\":" + m_aDef + ",\"aMAtk\":" + m_aMAtk + ",\"aMDef\":" + m_aMDef + ",\"aAgi\":" + m_aAgi + ",\"aLuck\":" + m_aLuck + ",\"aFaith\":" + m_aFaith + ",\"aCare\":" + m_aCare + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			// Each scalar is read by its exact key through Cast<T>, so a renamed server key must
			// be changed here and in Serialize together.
			m_Serial = Cast<uint>( dict, "Serial" );
			m_ID = Cast<uint>( dict, "ID" );
			m_Weapon = Cast<uint>( dict, "Weapon" );
			m_Type = Cast<byte>( dict, "Type" );
			m_Level = Cast<byte>( dict, "Level" );
			m_Exp = Cast<uint>( dict, "Exp" );
			m_Rank = Cast<byte>( dict, "Rank" );
			m_Parts = Cast<uint>( dict, "Parts" );
			m_Team = Cast<int>( dict, "Team" );
			m_Luck = Cast<byte>( dict, "Luck" );
			m_Training = Cast<uint>( dict, "Training" );
			m_TrainingFinish = GetString( dict, "TrainingFinish" );
			m_EquipComp = Cast<byte>( dict, "EquipComp" );
			m_CommandLevel = Deserialize_Arr<byte>( GetList( dict, "CommandLevel", false ) );
			m_CommandExp = Deserialize_Arr<uint>( GetList( dict, "CommandExp", false ) );
			// Readers index all six equip slots, so a shorter list is padded with false.
			bool[] equip = Deserialize_Arr<bool>( GetList( dict, "Equip", false ) );
			// Example: a list of 4 becomes 6 slots with slots 4 and 5 false; a list of 8 keeps all
			// 8, since the size is the larger of the two.
			m_Equip = new bool[ System.Math.Max( EQUIP_SLOT_COUNT, equip.Length ) ];
			// Copies into the front of the new array; the tail keeps its default false.
			equip.CopyTo( m_Equip, 0 );
			m_Star5Action = Cast<bool>( dict, "Star5Action" );
			m_CustomCommand = Cast<int>( dict, "CustomCommand" );
			m_aHP = Cast<int>( dict, "aHP" );
			m_aMP = Cast<int>( dict, "aMP" );
			m_aAtk = Cast<int>( dict, "aAtk" );
			m_aDef = Cast<int>( dict, "aDef" );
			m_aMAtk = Cast<int>( dict, "aMAtk" );
			m_aMDef = Cast<int>( dict, "aMDef" );
			m_aAgi = Cast<int>( dict, "aAgi" );
			m_aLuck = Cast<int>( dict, "aLuck" );
			m_aFaith = Cast<int>( dict, "aFaith" );
			m_aCare = Cast<int>( dict, "aCare" );
		}
	}
}
