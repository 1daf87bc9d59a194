/*
 * Describes an event quest by id, publish flag, priority and start and end times. It converts
 * these to JSON-style object text and back from a dictionary under the same keys.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cEventQuestParam : aParam {
		private int m_ID;
		private bool m_Publish;
		private int m_Priority;
		private string m_StartTime;
		private string m_EndTime;

		public cEventQuestParam() {
		}
		public int ID { get{ return m_ID; } set{ m_ID = value; } }
		public bool Publish { get{ return m_Publish; } set{ m_Publish = value; } }
		public int Priority { get{ return m_Priority; } set{ m_Priority = value; } }
		public string StartTime { get{ return m_StartTime; } set{ m_StartTime = value; } }
		public string EndTime { get{ return m_EndTime; } set{ m_EndTime = value; } }

		public override string Serialize() {
			// Publish is written as bare true or false rather than quoted. The two times are
			// quoted text, and a null time becomes empty quotes.
			return "{\"ID\":" + m_ID + ",\"Publish\":" + ( m_Publish ? "true" : "false" ) + ",\"Priority\":" + m_Priority + ",\"StartTime\":\"" + m_StartTime + "\",\"EndTime\":\"" + m_EndTime + "\",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_ID = Cast<int>( dict, "ID" );
			m_Publish = Cast<bool>( dict, "Publish" );
			m_Priority = Cast<int>( dict, "Priority" );
			m_StartTime = GetString( dict, "StartTime" );
			m_EndTime = GetString( dict, "EndTime" );
		}
	}
}
