/*
 * Holds an int and a string for the debug test API and converts them to and from JSON.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	/// <summary>
	/// Nested object of the debug test API.
	/// </summary>
	public class cTest2 : aParam {
		private int m_typeInt;
		private string m_typeString;

		public cTest2() {
		}
		public int typeInt { get{ return m_typeInt; } set{ m_typeInt = value; } }
		public string typeString { get{ return m_typeString; } set{ m_typeString = value; } }

		public override string Serialize() {
			// typeString is placed between quotes as it is; a null value comes out as an empty
			// string through the concatenation.
			return "{\"typeInt\":" + m_typeInt + ",\"typeString\":\"" + m_typeString + "\",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_typeInt = Cast<int>( dict, "typeInt" );
			m_typeString = GetString( dict, "typeString" );
		}
	}
}
