/*
 * Holds a KunoichiID with two arrays, SamuraiUniqueID as int and Intimate as uint. Both are
 * written through Serialize_Arr and read back through Deserialize_Arr under the same keys.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cIntimateParam : aParam {
		private int m_KunoichiID;
		private int[] m_SamuraiUniqueID = new int[ 0 ];
		/// <summary>
		/// The two arrays are separate, and no code here requires them to have equal length.
		/// </summary>
		private uint[] m_Intimate = new uint[ 0 ];

		public cIntimateParam() {
		}
		public int KunoichiID { get{ return m_KunoichiID; } set{ m_KunoichiID = value; } }
		public int[] SamuraiUniqueID { get{ return m_SamuraiUniqueID; } set{ m_SamuraiUniqueID = value; } }
		public uint[] Intimate { get{ return m_Intimate; } set{ m_Intimate = value; } }

		public override string Serialize() {
			return "{\"KunoichiID\":" + m_KunoichiID + ",\"SamuraiUniqueID\":" + Serialize_Arr( m_SamuraiUniqueID, false, false ) + ",\"Intimate\":" + Serialize_Arr( m_Intimate, false, false ) + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_KunoichiID = Cast<int>( dict, "KunoichiID" );
			m_SamuraiUniqueID = Deserialize_Arr<int>( GetList( dict, "SamuraiUniqueID", false ) );
			m_Intimate = Deserialize_Arr<uint>( GetList( dict, "Intimate", false ) );
		}
	}
}
