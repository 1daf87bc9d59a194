/*
 * Holds a friend entry with profile fields plus a nested samurai and weapon, each of which
 * serializes itself. Serialize embeds the nested objects' own text. Deserialize builds fresh
 * nested objects and hands each one the sub-dictionary found under its key.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cFriendParam : aParam {
		private uint m_ID;
		private byte m_Level;
		private string m_Name;
		private string m_Comment;
		private cSamuraiParam m_Samurai;
		private cWeaponParam m_Weapon;
		private string m_Time;
		private bool m_Status;

		public cFriendParam() {
		}
		public uint ID { get{ return m_ID; } set{ m_ID = value; } }
		public byte Level { get{ return m_Level; } set{ m_Level = value; } }
		public string Name { get{ return m_Name; } set{ m_Name = value; } }
		public string Comment { get{ return m_Comment; } set{ m_Comment = value; } }
		public cSamuraiParam Samurai { get{ return m_Samurai; } set{ m_Samurai = value; } }
		public cWeaponParam Weapon { get{ return m_Weapon; } set{ m_Weapon = value; } }
		public string Time { get{ return m_Time; } set{ m_Time = value; } }
		public bool Status { get{ return m_Status; } set{ m_Status = value; } }

		public override string Serialize() {
			// A null Samurai or Weapon is written as bare null instead of calling its Serialize.
			return "{\"ID\":" + m_ID + ",\"Level\":" + m_Level + ",\"Name\":\"" + m_Name + "\",\"Comment\":\"" + m_Comment + "\",\"Samurai\":" + ( m_Samurai == null ? "null" : m_Samurai.Serialize() ) + ",\"Weapon\":" + ( m_Weapon == null ? "null" : m_Weapon.Serialize() ) + ",\"Time\":\"" + m_Time + "\",\"Status\":" + ( m_Status ? "true" : "false" ) + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_ID = Cast<uint>( dict, "ID" );
			m_Level = Cast<byte>( dict, "Level" );
			m_Name = GetString( dict, "Name" );
			m_Comment = GetString( dict, "Comment" );
			// Samurai and Weapon are replaced with new instances on every call, so a reference to
			// the old ones no longer reflects this object. If no exception occurs, both fields are
			// non-null after the call.
			m_Samurai = new cSamuraiParam();
			m_Samurai.Deserialize( GetHash( dict, "Samurai" ) );
			m_Weapon = new cWeaponParam();
			m_Weapon.Deserialize( GetHash( dict, "Weapon" ) );
			m_Time = GetString( dict, "Time" );
			m_Status = Cast<bool>( dict, "Status" );
		}
	}
}
