/*
 * Holds one weapon's values as the server sends them. Serialize writes every field into a
 * JSON-style text in a fixed order. Deserialize reads each field back by the same key name through
 * the base class's Cast.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	/// <summary>
	/// A weapon as the server sends it: serial, master ID, drill set, level, effect and favourite team.
	/// </summary>
	public class cWeaponParam : aParam {
		private uint m_Serial;
		private uint m_ID;
		private uint m_DrillSet;
		private byte m_Level;
		private uint m_Effect;
		private byte m_EffectRatio;
		private int m_Team;
		private uint m_Exp;

		public cWeaponParam() {
		}
		public uint Serial { get{ return m_Serial; } set{ m_Serial = value; } }
		public uint ID { get{ return m_ID; } set{ m_ID = value; } }
		public uint DrillSet { get{ return m_DrillSet; } set{ m_DrillSet = value; } }
		public byte Level { get{ return m_Level; } set{ m_Level = value; } }
		public uint Effect { get{ return m_Effect; } set{ m_Effect = value; } }
		public byte EffectRatio { get{ return m_EffectRatio; } set{ m_EffectRatio = value; } }
		public int Team { get{ return m_Team; } set{ m_Team = value; } }
		public uint Exp { get{ return m_Exp; } set{ m_Exp = value; } }

		public override string Serialize() {
			// Numbers are written unquoted in declaration order. For example, Serial 5, ID 12 and
			// Level 3 start the text as {"Serial":5,"ID":12,"DrillSet":…,"Level":3.
			return "{\"Serial\":" + m_Serial + ",\"ID\":" + m_ID + ",\"DrillSet\":" + m_DrillSet + ",\"Level\":" + m_Level + ",\"Effect\":" + m_Effect + ",\"EffectRatio\":" + m_EffectRatio + ",\"Team\":" + m_Team + ",\"Exp\":" + m_Exp + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			// The keys here must match the names Serialize writes. Each value is converted by Cast
			// to the field's own width, such as byte for Level.
			m_Serial = Cast<uint>( dict, "Serial" );
			m_ID = Cast<uint>( dict, "ID" );
			m_DrillSet = Cast<uint>( dict, "DrillSet" );
			m_Level = Cast<byte>( dict, "Level" );
			m_Effect = Cast<uint>( dict, "Effect" );
			m_EffectRatio = Cast<byte>( dict, "EffectRatio" );
			m_Team = Cast<int>( dict, "Team" );
			m_Exp = Cast<uint>( dict, "Exp" );
		}
	}
}
