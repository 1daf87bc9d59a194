/*
 * Gathers a multiplayer participant's profile: an id, name and level, a nested kunoichi, arrays of
 * samurai, weapons and mobile items, a continue-item count and a player id string. Serialize nests
 * each child's own JSON, either through its Serialize method or through Serialize_ObjectArr.
 * Deserialize rebuilds every child from the matching sub-dictionary or list, so the child classes
 * must use the same keys on both sides. Name and PlayerId must be non-null before Serialize,
 * because ToString is called on both.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cMultiPlayerParam : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number	ベースクラス
			Id	UInt32	0	
			Name	String	1	
			Level	Byte	2	
			Kunoichi	KunoichiParam	3	
			Samurai	SamuraiParam[]	4	
			Weapon	WeaponParam[]	5	
			ContinueItem	UInt32	6	
			MobileItem	ItemParam[]	7	
			PlayerId	String	8
		*/

		private uint m_Id;
		private string m_Name;
		private byte m_Level;
		/// <summary>
		/// Is null on a new instance until it is assigned or Deserialize runs.
		/// </summary>
		private cKunoichiParam m_Kunoichi;
		/// <summary>
		/// The three arrays start empty, so a new instance has arrays to pass to
		/// Serialize_ObjectArr before any call to Deserialize.
		/// </summary>
		private cSamuraiParam[] m_Samurai = new cSamuraiParam[]{};	
		private cWeaponParam[] m_Weapon = new cWeaponParam[]{};	
		private uint m_ContinueItem;
		private cItemParam[] m_MobileItem = new cItemParam[]{};	
		private string m_PlayerId;

		public uint Id { get { return m_Id; } set { m_Id = value; } }
		public string Name { get { return m_Name; } set { m_Name = value; } }
		public byte Level { get { return m_Level; } set { m_Level = value; } }
		public cKunoichiParam Kunoichi { get { return m_Kunoichi; } set { m_Kunoichi = value; } }
		public cSamuraiParam[] Samurai { get { return m_Samurai; } set { m_Samurai = value; } }
		public cWeaponParam[] Weapon { get { return m_Weapon; } set { m_Weapon = value; } }
		public uint ContinueItem { get { return m_ContinueItem; } set { m_ContinueItem = value; } }
		public cItemParam[] MobileItem { get { return m_MobileItem; } set { m_MobileItem = value; } }
		public string PlayerId { get { return m_PlayerId; } set { m_PlayerId = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			json += "\"Id\":" + m_Id.ToString() + ",";
			json += "\"Name\":\"" + m_Name.ToString() + "\",";
			json += "\"Level\":" + m_Level.ToString() + ",";
			// A null Kunoichi is written as null; Deserialize always creates one, so only an
			// instance built in code reaches that branch.
			json += "\"Kunoichi\":" + ((m_Kunoichi != null) ? m_Kunoichi.Serialize() : "null") + ",";
			json += "\"Samurai\":" + Serialize_ObjectArr(m_Samurai) + ",";
			json += "\"Weapon\":" + Serialize_ObjectArr(m_Weapon) + ",";
			json += "\"ContinueItem\":" + m_ContinueItem.ToString() + ",";
			json += "\"MobileItem\":" + Serialize_ObjectArr(m_MobileItem) + ",";
			json += "\"PlayerId\":\"" + m_PlayerId.ToString() + "\",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			m_Id = Cast<uint>(dict, "Id");
			m_Name = GetString( dict, "Name" );
			// Level is read as a byte, so it holds values from 0 to 255.
			m_Level = Cast<byte>(dict, "Level");
			m_Kunoichi = new cKunoichiParam();
			// Kunoichi is filled from the "Kunoichi" sub-dictionary through its own Deserialize,
			// which reads the keys that cKunoichiParam.Serialize writes.
			m_Kunoichi.Deserialize( GetHash( dict, "Kunoichi" ) );
			// Samurai, Weapon and MobileItem each become new arrays of freshly deserialized
			// objects, which replace the old arrays rather than merging into them.
			m_Samurai = Deserialize_ObjectArr<cSamuraiParam>( GetList( dict, "Samurai", false ), false );
			m_Weapon = Deserialize_ObjectArr<cWeaponParam>( GetList( dict, "Weapon", false ), false );
			m_ContinueItem = Cast<uint>(dict, "ContinueItem");
			m_MobileItem = Deserialize_ObjectArr<cItemParam>( GetList( dict, "MobileItem", false ), false );
			m_PlayerId = GetString( dict, "PlayerId" );
		}
	}
}
