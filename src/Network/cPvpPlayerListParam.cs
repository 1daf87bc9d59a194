/*
 * Holds one entry of a PvP player list (string ID, name, level, rank, points, and arrays of
 * samurai and weapons) and turns it into text and back from a dictionary with the aParam helpers.
 * Both directions use the same key names.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cPvpPlayerListParam : aParam {

		public cPvpPlayerListParam(){
		}

		/// <summary>
		/// ID here is a string, so Serialize places it between quotes instead of writing a bare
		/// number as cPlayerParam does with its uint ID.
		/// </summary>
		public string ID{ get{return m_ID;} set{m_ID = value;}}
		public string Name{ get{return m_Name;} set{m_Name = value;}}
		public byte Level{ get{return m_Level;} set{m_Level = value;}}
		public uint Rank{ get{return m_Rank;} set{m_Rank = value;}}
		public uint Point{ get{return m_Point;} set{m_Point = value;}}

		public cSamuraiParam[] Samurai{ get{return m_Samurai;} set{m_Samurai = value;}}
		public cWeaponParam[] Weapon{ get{return m_Weapon;} set{m_Weapon = value;}}

		private string m_ID;
		private string m_Name;
		private byte m_Level;
		private uint m_Rank;
		private uint m_Point;

		/// <summary>
		/// Both arrays start empty so Serialize_ObjectArr has arrays to work on before any data is
		/// loaded.
		/// </summary>
		private cSamuraiParam[] m_Samurai = new cSamuraiParam[ 0 ];
		private cWeaponParam[] m_Weapon = new cWeaponParam[ 0 ];

		public override string Serialize(){
			var str =
				"{\"ID\":\"" + m_ID + "\"" +
				",\"Name\":\"" + m_Name + "\"" +
				",\"Level\":" + m_Level +
				",\"Rank\":" + m_Rank +
				",\"Point\":" + m_Point +
				",\"Samurai\":" + Serialize_ObjectArr( m_Samurai ) +
				",\"Weapon\":" + Serialize_ObjectArr( m_Weapon ) +
				",}";
			return str;
		}

		public override void Deserialize(Dictionary<string, object> dict){
			m_ID = GetString(dict, "ID");
			m_Name = GetString(dict, "Name");
			m_Level = Cast<byte>(dict, "Level");
			m_Rank = Cast<uint>(dict, "Rank");
			m_Point = Cast<uint>(dict, "Point");
			m_Samurai = Deserialize_ObjectArr<cSamuraiParam>(GetList(dict, "Samurai", false));
			m_Weapon = Deserialize_ObjectArr<cWeaponParam>(GetList(dict, "Weapon", false));
		}
	}
}
