/*
 * Pairs a signed title ID with an array of reward items and turns both into text and back from a
 * dictionary through the aParam helpers. The reward array starts empty so Serialize works on a new
 * instance.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cPvpTitleReward : aParam {

		public cPvpTitleReward(){
		}

		public int ID{ get{return m_ID;} set{m_ID = value;}}

		public cItemParam[] Reward{ get{return m_Reward;} set{m_Reward = value;}}

		private int m_ID;

		private cItemParam[] m_Reward = new cItemParam[ 0 ];

		public override string Serialize(){
			var str =
				"{\"ID\":" + m_ID +
				",\"Reward\":" + Serialize_ObjectArr( m_Reward ) +
				",}";
			return str;
		}

		public override void Deserialize(Dictionary<string, object> dict){
			m_ID = Cast<int>(dict, "ID");
			m_Reward = Deserialize_ObjectArr<cItemParam>(GetList(dict, "Reward", false));
		}
	}
}
