/*
 * Stores the two byte values Id and Index, which are written as JSON numbers and read back with
 * Cast<byte>.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cMultiBattleRewardParam : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number	ベースクラス
			Id	Byte	0	
			Index	Byte	1
		*/
		private byte m_Id;
		/// <summary>
		/// Both fields are bytes, so the values they can hold run from 0 to 255.
		/// </summary>
		private byte m_Index;

		public byte Id { get { return m_Id; } set { m_Id = value; } }
		public byte Index { get { return m_Index; } set { m_Index = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			json += "\"Id\":" + m_Id.ToString() + ",";
			json += "\"Index\":" + m_Index.ToString() + ",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			m_Id = Cast<byte>(dict, "Id");
			m_Index = Cast<byte>(dict, "Index");
		}
	}
}
