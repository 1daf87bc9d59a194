/*
 * Holds a subject and body text and turns them into text and back. Unlike the other param classes,
 * Serialize passes each string through MiniJSON's Json.Serialize, which writes it as a quoted JSON
 * string with special characters escaped.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cReportParam : aParam {

		public cReportParam(){
		}

		public string subject{ get{return m_subject;} set{m_subject = value;}}
		public string body{ get{return m_body;} set{m_body = value;}}

		private string m_subject;
		private string m_body;

		public override string Serialize(){
			var str =
				"{\"subject\":" + MiniJSON.Json.Serialize(m_subject ?? "") +
				",\"body\":" + MiniJSON.Json.Serialize(m_body ?? "") +
				",}";
			return str;
		}

		public override void Deserialize(Dictionary<string, object> dict){
			m_subject = GetString(dict, "subject");
			m_body = GetString(dict, "body");
		}
	}
}
