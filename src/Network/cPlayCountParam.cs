/*
 * Wraps a single int array of play counts and moves it to and from JSON under the PlayCount key.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cPlayCountParam : aParam
	{
		// 以下を定義
		/*
			Name	Type	Member Number
			PlayCount	Int32[]	0
		*/
		private int[] m_PlayCount = new int[]{};

		public int[] PlayCount { get { return m_PlayCount; } set { m_PlayCount = value; } }

		// Serialization
		public override string Serialize()
		{
			string json = "";
			json += "{";
			json += "\"PlayCount\":" + Serialize_Arr(m_PlayCount, false, false) + ",";
			json += "}";
			return json;
		}

		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict )
		{
			// The array is replaced wholesale by the one Deserialize_Arr<int> builds from the
			// PlayCount list.
			m_PlayCount = Deserialize_Arr<int>( GetList( dict, "PlayCount", false ) );
		}
	}
}
