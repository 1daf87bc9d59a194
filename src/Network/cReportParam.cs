using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// User report text; both fields are lower-case keys, unlike the other records.
	/// </summary>
	public class cReportParam : aParam {

		public cReportParam(){
		}

		public string subject{ get{return m_subject;} set{m_subject = value;}}
		public string body{ get{return m_body;} set{m_body = value;}}

		private string m_subject;
		private string m_body;

		private static string Escape(string s){
			if (s == null) return s;
			var sb = new System.Text.StringBuilder();
			foreach (char c in s){
				switch (c){
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		public override string Serialize(){
			var str =
				"{\"subject\":\"" + Escape(m_subject) + "\"" +
				",\"body\":\"" + Escape(m_body) + "\"" +
				",}";
			return str;
		}

		public override void Deserialize(Dictionary<string, object> dict){
			m_subject = GetString(dict, "subject");
			m_body = GetString(dict, "body");
		}
	}
}
