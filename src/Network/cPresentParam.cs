/*
 * Carries one present entry (an item plus time, id, comment and a received flag) and turns it into
 * text and back from a dictionary through the aParam helpers, using the same keys in both
 * directions.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cPresentParam : aParam {

		public cPresentParam(){
		}

		public cItemParam Item{ get{return m_Item;} set{m_Item = value;}}
		public string Time{ get{return m_Time;} set{m_Time = value;}}
		public string Rid{ get{return m_Rid;} set{m_Rid = value;}}
		public string Comment{ get{return m_Comment;} set{m_Comment = value;}}
		public bool Received{ get{return m_Received;} set{m_Received = value;}}

		private cItemParam m_Item;
		private string m_Time;
		private string m_Rid;
		private string m_Comment;
		private bool m_Received;

		public override string Serialize(){
			// A null Item is written as the literal null. Received is spelled out as lowercase
			// true or false because C#'s bool ToString would give True or False.
			var str =
				"{\"Item\":" + ((m_Item != null)?(m_Item.Serialize() ):"null") +
				",\"Time\":\"" + m_Time + "\"" +
				",\"Rid\":\"" + m_Rid + "\"" +
				",\"Comment\":\"" + m_Comment + "\"" +
				",\"Received\":" + (m_Received? "true": "false") + 
				",}";
			return str;
		}

		public override void Deserialize(Dictionary<string, object> dict){
			// Item is replaced by a new cItemParam rather than refilled in place, so a reference a
			// caller kept to the previous Item is left unchanged.
			m_Item = new cItemParam();
			m_Item.Deserialize(GetHash(dict, "Item"));

			m_Time = GetString(dict, "Time");
			m_Rid = GetString(dict, "Rid");
			m_Comment = GetString(dict, "Comment");
			m_Received = Cast<bool>(dict, "Received");
		}
	}
}
