/*
 * Pairs a byte array, data, with an hmac string and converts both to and from JSON through the
 * aParam array helpers.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cMultiBattleCheckParam : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number	ベースクラス
			data	Bit[]	0	
			hmac	String	1
		*/
		private byte[] m_data = new byte[]{};
		private string m_hmac;

		public byte[] data { get { return m_data; } set { m_data = value; } }
		public string hmac { get { return m_hmac; } set { m_hmac = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			// data is written as a JSON array by Serialize_Arr and is read back with
			// Deserialize_Arr<byte>.
			json += "\"data\":" + Serialize_Arr(m_data, false, false) + ",";
			json += "\"hmac\":\"" + m_hmac.ToString() + "\",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			// data
			m_data = Deserialize_Arr<byte>( GetList( dict, "data", false ) );
			// hmac must be set before Serialize, because ToString is called on it there.
			m_hmac = GetString( dict, "hmac" );
		}
	}
}
