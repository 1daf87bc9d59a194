/*
 * Describes one samurai's PvP deck entry: identity and level bytes, a block of signed equipment
 * stat values, per-command levels, the equipped weapon, and an effect with its ratio. Serialize
 * concatenates every field into text in a fixed key order. Deserialize reads the same keys from a
 * dictionary through the aParam helpers, so the two key lists must stay in step. Byte fields
 * travel as plain numbers, and CommandLevel as a primitive array rather than an array of child
 * objects.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// Luck is a byte and EquipLuck is an int. They are separate fields, and nothing here links
	/// them.
	/// </summary>
	public class cPvpDeckParam : aParam {

		public cPvpDeckParam(){
		}

		public uint SamuraiID{ get{return m_SamuraiID;} set{m_SamuraiID = value;}}
		public byte SamuraiLevel{ get{return m_SamuraiLevel;} set{m_SamuraiLevel = value;}}
		public byte Type{ get{return m_Type;} set{m_Type = value;}}
		public byte Rank{ get{return m_Rank;} set{m_Rank = value;}}
		public byte EquipComp{ get{return m_EquipComp;} set{m_EquipComp = value;}}
		public byte Luck{ get{return m_Luck;} set{m_Luck = value;}}
		/// <summary>
		/// The Equip stats are signed ints, so negative values can occur and are written with a
		/// leading minus. For example, an EquipDef of -12 becomes "EquipDef":-12.
		/// </summary>
		public int EquipHP{ get{return m_EquipHP;} set{m_EquipHP = value;}}
		public int EquipAtk{ get{return m_EquipAtk;} set{m_EquipAtk = value;}}
		public int EquipDef{ get{return m_EquipDef;} set{m_EquipDef = value;}}
		public int EquipMAtk{ get{return m_EquipMAtk;} set{m_EquipMAtk = value;}}
		public int EquipMDef{ get{return m_EquipMDef;} set{m_EquipMDef = value;}}
		public int EquipAgi{ get{return m_EquipAgi;} set{m_EquipAgi = value;}}
		public int EquipLuck{ get{return m_EquipLuck;} set{m_EquipLuck = value;}}
		public int EquipFaith{ get{return m_EquipFaith;} set{m_EquipFaith = value;}}
		public int EquipCare{ get{return m_EquipCare;} set{m_EquipCare = value;}}
		public int EquipSp_Atk{ get{return m_EquipSp_Atk;} set{m_EquipSp_Atk = value;}}
		public int EquipSp_Def{ get{return m_EquipSp_Def;} set{m_EquipSp_Def = value;}}
		public int EquipSp_MAtk{ get{return m_EquipSp_MAtk;} set{m_EquipSp_MAtk = value;}}
		public int EquipSp_MDef{ get{return m_EquipSp_MDef;} set{m_EquipSp_MDef = value;}}
		/// <summary>
		/// CommandLevel hands out the stored byte array itself, so changes a caller makes to its
		/// elements are seen by this object.
		/// </summary>
		public byte[] CommandLevel{ get{return m_CommandLevel;} set{m_CommandLevel = value;}}
		public bool Star5Action{ get{return m_Star5Action;} set{m_Star5Action = value;}}
		public byte Slot{ get{return m_Slot;} set{m_Slot = value;}}
		public uint WeaponID{ get{return m_WeaponID;} set{m_WeaponID = value;}}
		public byte WeaponLevel{ get{return m_WeaponLevel;} set{m_WeaponLevel = value;}}

		public uint Effect{ get{return m_Effect;} set{m_Effect = value;}}
		public byte EffectRatio{ get{return m_EffectRatio;} set{m_EffectRatio = value;}}

		private uint m_SamuraiID;
		private byte m_SamuraiLevel;
		private byte m_Type;
		private byte m_Rank;
		private byte m_EquipComp;
		private byte m_Luck;
		private int m_EquipHP;
		private int m_EquipAtk;
		private int m_EquipDef;
		private int m_EquipMAtk;
		private int m_EquipMDef;
		private int m_EquipAgi;
		private int m_EquipLuck;
		private int m_EquipFaith;
		private int m_EquipCare;
		private int m_EquipSp_Atk;
		private int m_EquipSp_Def;
		private int m_EquipSp_MAtk;
		private int m_EquipSp_MDef;
		/// <summary>
		/// Starts as an empty array so Serialize has an array to pass to Serialize_Arr on a new
		/// object.
		/// </summary>
		private byte[] m_CommandLevel = new byte[ 0 ];
		private bool m_Star5Action;
		private byte m_Slot;
		private uint m_WeaponID;
		private byte m_WeaponLevel;

		private uint m_Effect;
		private byte m_EffectRatio;

		public override string Serialize(){
			// Byte fields such as Rank print as decimal numbers, not characters, so a Rank of 3
			// gives "Rank":3. Star5Action is spelled as lowercase true or false by hand because
			// bool.ToString would give True or False.
			var str =
				"{\"SamuraiID\":" + m_SamuraiID +
				",\"SamuraiLevel\":" + m_SamuraiLevel +
				",\"Type\":" + m_Type +
				",\"Rank\":" + m_Rank +
				",\"EquipComp\":" + m_EquipComp +
				",\"Luck\":" + m_Luck +
				",\"EquipHP\":" + m_EquipHP +
				",\"EquipAtk\":" + m_EquipAtk +
				",\"EquipDef\":" + m_EquipDef +
				",\"EquipMAtk\":" + m_EquipMAtk +
				",\"EquipMDef\":" + m_EquipMDef +
				",\"EquipAgi\":" + m_EquipAgi +
				",\"EquipLuck\":" + m_EquipLuck +
				",\"EquipFaith\":" + m_EquipFaith +
				",\"EquipCare\":" + m_EquipCare +
				",\"EquipSp_Atk\":" + m_EquipSp_Atk +
				",\"EquipSp_Def\":" + m_EquipSp_Def +
				",\"EquipSp_MAtk\":" + m_EquipSp_MAtk +
				",\"EquipSp_MDef\":" + m_EquipSp_MDef +
				",\"CommandLevel\":" + Serialize_Arr( m_CommandLevel, false, false ) +
				",\"Star5Action\":" + (m_Star5Action? "true": "false") +
				",\"Slot\":" + m_Slot +
				",\"WeaponID\":" + m_WeaponID +
				",\"WeaponLevel\":" + m_WeaponLevel +
				",\"Effect\":" + m_Effect +
				",\"EffectRatio\":" + m_EffectRatio +
				",}";
			return str;
		}

		/// <summary>
		/// Each field is overwritten from dict. Bytes go through Cast&lt;byte&gt; and the stat
		/// block through Cast&lt;int&gt;, matching the field types so no further conversion is
		/// needed.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> dict){
			m_SamuraiID = Cast<uint>(dict, "SamuraiID");
			m_SamuraiLevel = Cast<byte>(dict, "SamuraiLevel");
			m_Type = Cast<byte>(dict, "Type");
			m_Rank = Cast<byte>(dict, "Rank");
			m_EquipComp = Cast<byte>(dict, "EquipComp");
			m_Luck = Cast<byte>(dict, "Luck");
			m_EquipHP = Cast<int>(dict, "EquipHP");
			m_EquipAtk = Cast<int>(dict, "EquipAtk");
			m_EquipDef = Cast<int>(dict, "EquipDef");
			m_EquipMAtk = Cast<int>(dict, "EquipMAtk");
			m_EquipMDef = Cast<int>(dict, "EquipMDef");
			m_EquipAgi = Cast<int>(dict, "EquipAgi");
			m_EquipLuck = Cast<int>(dict, "EquipLuck");
			m_EquipFaith = Cast<int>(dict, "EquipFaith");
			m_EquipCare = Cast<int>(dict, "EquipCare");
			m_EquipSp_Atk = Cast<int>(dict, "EquipSp_Atk");
			m_EquipSp_Def = Cast<int>(dict, "EquipSp_Def");
			m_EquipSp_MAtk = Cast<int>(dict, "EquipSp_MAtk");
			m_EquipSp_MDef = Cast<int>(dict, "EquipSp_MDef");
			// CommandLevel is read with Deserialize_Arr<byte>, the primitive-array path, matching
			// Serialize_Arr on the writing side, rather than with Deserialize_ObjectArr.
			m_CommandLevel = Deserialize_Arr<byte>(GetList(dict, "CommandLevel", false));
			m_Star5Action = Cast<bool>(dict, "Star5Action");
			m_Slot = Cast<byte>(dict, "Slot");
			m_WeaponID = Cast<uint>(dict, "WeaponID");
			m_WeaponLevel = Cast<byte>(dict, "WeaponLevel");
			m_Effect = Cast<uint>(dict, "Effect");
			m_EffectRatio = Cast<byte>(dict, "EffectRatio");
		}
	}
}
