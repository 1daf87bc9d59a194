/*
 * Carries a local notification's title, content, time string and integer tag, written to JSON by
 * hand and filled from a parsed dictionary under the same four keys.
 */
using System;
using System.Collections.Generic;



namespace Samurai.Network {
	public class cLocalNotificationParam : aParam {
		// 以下を定義
		/*
			ID	タイトル
			title	String	0	
			content	String	1	
			time	String	2	
			tag	Int32	3	
		*/
		private string m_title;
		private string m_content;
		private string m_time;
		private int m_tag;
	
		public string title { get { return m_title; } set { m_title = value; } }
		public string content { get { return m_content; } set { m_content = value; } }
		public string time { get { return m_time; } set { m_time = value; } }
		public int tag { get { return m_tag; } set { m_tag = value; } }
	
		// Serialization
		public override string Serialize() {
			string json = "";
			json += "{";
			// title and content go through MiniJSON.Json.Serialize, which adds the quotes and
			// escaping, so free text containing a quote mark still produces a well-formed string
			// value.
			json += "\"title\":" + MiniJSON.Json.Serialize(m_title.ToString()) + ",";
			json += "\"content\":" + MiniJSON.Json.Serialize(m_content.ToString()) + ",";
			// time is wrapped in literal quotes instead, and it must be non-null because ToString
			// is called on it.
			json += "\"time\":\"" + m_time.ToString() + "\",";
			json += "\"tag\":" + m_tag.ToString() + ",";
			json += "}";
			return json;
		}
	
		// Deserialization
		public override void Deserialize( Dictionary<string, object> dict ) {
			m_title = GetString( dict, "title" );
			m_content = GetString( dict, "content" );
			m_time = GetString( dict, "time" );
			m_tag = Cast<int>(dict, "tag");
		}
	}
}
