/*
 * Holds one kunoichi's record, namely ID, life, a byte Spa, the LifeAt string, grade, weapon and a
 * bool array of equip flags, and converts it to and from JSON through the aParam helpers.
 * Serialize writes the keys in the order of the table below, and Deserialize reads the same keys,
 * so the two must change together. cMultiPlayerParam nests an instance of this class under its
 * Kunoichi key.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cKunoichiParam : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number	
			ID	UInt32	0	
			Life	UInt32	1	
			Spa	Char	2	
			LifeAt	String	3	
			Grade	Int32	4	
			Weapon	UInt32	5	
			Equip	Bit[]	6
		*/
		private uint m_ID;
		private uint m_Life;
		private byte m_Spa;
		private string m_LifeAt;
		private int m_Grade;
		private uint m_Weapon;
		private bool[] m_Equip = new bool[]{};		// Serialize 時に必要

		public uint ID { get { return m_ID; } set { m_ID = value; } }
		public uint Life { get { return m_Life; } set { m_Life = value; } }
		public byte Spa { get { return m_Spa; } set { m_Spa = value; } }
		public string LifeAt { get { return m_LifeAt; } set { m_LifeAt = value; } }
		public int Grade { get { return m_Grade; } set { m_Grade = value; } }
		public uint Weapon { get { return m_Weapon; } set { m_Weapon = value; } }
		public bool[] Equip { get { return m_Equip; } set { m_Equip = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			json += "\"ID\":" + m_ID.ToString() + ",";
			json += "\"Life\":" + m_Life.ToString() + ",";
			// Spa is a byte, so ToString writes it as a decimal number (3 becomes 3), not as a
			// character, even though the table lists its type as Char.
			json += "\"Spa\":" + m_Spa.ToString() + ",";
			// LifeAt must be non-null here, because ToString is called on it.
			json += "\"LifeAt\":\"" + m_LifeAt.ToString() + "\",";
			json += "\"Grade\":" + m_Grade.ToString() + ",";
			json += "\"Weapon\":" + m_Weapon.ToString() + ",";
			// Equip is passed to Serialize_Arr with the arguments true and false, and the array
			// written here is read back by Deserialize_Arr<bool> in Deserialize.
			json += "\"Equip\":" + Serialize_Arr(m_Equip, true, false) + ",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			m_ID = Cast<uint>(dict, "ID");
			m_Life = Cast<uint>(dict, "Life");
			m_Spa = Cast<byte>(dict, "Spa");
			m_LifeAt = GetString( dict, "LifeAt" );
			m_Grade = Cast<int>(dict, "Grade");
			m_Weapon = Cast<uint>(dict, "Weapon");
			// Equip is rebuilt from the "Equip" list, which replaces the previous array.
			m_Equip = Deserialize_Arr<bool>( GetList( dict, "Equip", false ) );
		}
	}
}
