/*
 * Pairs an integer Type with a string Value, written as JSON-style object text and read back from
 * a dictionary. cGachaParam holds an array of these.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network {
	public class cGachaDetailParam : aParam {
		private int m_Type;
		private string m_Value;

		public cGachaDetailParam() {
		}
		public int Type { get{ return m_Type; } set{ m_Type = value; } }
		public string Value { get{ return m_Value; } set{ m_Value = value; } }

		public override string Serialize() {
			return "{\"Type\":" + m_Type + ",\"Value\":\"" + m_Value + "\",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_Type = Cast<int>( dict, "Type" );
			m_Value = GetString( dict, "Value" );
		}
	}
}
