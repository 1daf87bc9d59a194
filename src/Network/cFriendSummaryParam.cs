/*
 * Holds a flat summary of a friend: profile text, a time, the id and level of one samurai, and a
 * status flag. Unlike cFriendParam, it keeps the samurai as two numbers rather than a nested
 * object, so Deserialize reads no sub-dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network {
	public class cFriendSummaryParam : aParam {
		private uint m_ID;
		/// <summary>
		/// Level is uint here, whereas cFriendParam stores Level as byte.
		/// </summary>
		private uint m_Level;
		private string m_Name;
		private string m_Comment;
		private string m_Time;
		private uint m_SamuraiId;
		private uint m_SamuraiLevel;
		private bool m_Status;

		public cFriendSummaryParam() {
		}
		public uint ID { get{ return m_ID; } set{ m_ID = value; } }
		public uint Level { get{ return m_Level; } set{ m_Level = value; } }
		public string Name { get{ return m_Name; } set{ m_Name = value; } }
		public string Comment { get{ return m_Comment; } set{ m_Comment = value; } }
		public string Time { get{ return m_Time; } set{ m_Time = value; } }
		public uint SamuraiId { get{ return m_SamuraiId; } set{ m_SamuraiId = value; } }
		public uint SamuraiLevel { get{ return m_SamuraiLevel; } set{ m_SamuraiLevel = value; } }
		public bool Status { get{ return m_Status; } set{ m_Status = value; } }

		public override string Serialize() {
			// Status is written as bare true or false. The text fields are quoted as they are, so
			// a null becomes empty quotes.
			return "{\"ID\":" + m_ID + ",\"Level\":" + m_Level + ",\"Name\":\"" + m_Name + "\",\"Comment\":\"" + m_Comment + "\",\"Time\":\"" + m_Time + "\",\"SamuraiId\":" + m_SamuraiId + ",\"SamuraiLevel\":" + m_SamuraiLevel + ",\"Status\":" + ( m_Status ? "true" : "false" ) + ",}";
		}

		public override void Deserialize( Dictionary<string,object> dict ) {
			m_ID = Cast<uint>( dict, "ID" );
			m_Level = Cast<uint>( dict, "Level" );
			m_Name = GetString( dict, "Name" );
			m_Comment = GetString( dict, "Comment" );
			m_Time = GetString( dict, "Time" );
			m_SamuraiId = Cast<uint>( dict, "SamuraiId" );
			m_SamuraiLevel = Cast<uint>( dict, "SamuraiLevel" );
			m_Status = Cast<bool>( dict, "Status" );
		}
	}
}
