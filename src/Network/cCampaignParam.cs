/*
 * Holds one campaign record and converts it to and from the key/value form used by aParam.
 * Serialize writes the six fields as JSON-style object text, and Deserialize reads them back from
 * a dictionary under the same keys.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cCampaignParam : aParam {
		private int m_ID;
		private int m_Priority;
		private string m_Banner;
		private string m_Scene;
		private string m_StartTime;
		private string m_EndTime;

		public cCampaignParam() {
		}
		public int ID { get{ return m_ID; } set{ m_ID = value; } }
		public int Priority { get{ return m_Priority; } set{ m_Priority = value; } }
		public string Banner { get{ return m_Banner; } set{ m_Banner = value; } }
		public string Scene { get{ return m_Scene; } set{ m_Scene = value; } }
		public string StartTime { get{ return m_StartTime; } set{ m_StartTime = value; } }
		public string EndTime { get{ return m_EndTime; } set{ m_EndTime = value; } }

		/// <summary>
		/// Strings are placed between quotes exactly as they are, and C# concatenates a null string
		/// as empty text, so a null Banner gives "Banner":"".
		/// </summary>
		public override string Serialize() {
			return "{\"ID\":" + m_ID + ",\"Priority\":" + m_Priority + ",\"Banner\":\"" + m_Banner + "\",\"Scene\":\"" + m_Scene + "\",\"StartTime\":\"" + m_StartTime + "\",\"EndTime\":\"" + m_EndTime + "\",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_ID = Cast<int>( dict, "ID" );
			m_Priority = Cast<int>( dict, "Priority" );
			m_Banner = GetString( dict, "Banner" );
			m_Scene = GetString( dict, "Scene" );
			m_StartTime = GetString( dict, "StartTime" );
			m_EndTime = GetString( dict, "EndTime" );
		}
	}
}
