/*
 * Records what a finished quest paid out: player experience, a list of samurai experience values,
 * four item lists and money. Serialize writes them in a fixed key order, with SamuraiExp as a
 * primitive array and the item lists as object arrays. Deserialize reads the same keys back
 * through the aParam helpers.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cQuestResultParam : aParam {

		public cQuestResultParam(){
		}

		public uint PlayerExp{ get{return m_PlayerExp;} set{m_PlayerExp = value;}}
		/// <summary>
		/// SamuraiExp is a bare uint array. Nothing here ties an entry to a particular samurai, so
		/// only the position of each value carries that link, and the order as received must be
		/// kept.
		/// </summary>
		public uint[] SamuraiExp{ get{return m_SamuraiExp;} set{m_SamuraiExp = value;}}
		public cItemParam[] QuestReward{ get{return m_QuestReward;} set{m_QuestReward = value;}}
		public cItemParam[] MissionReward{ get{return m_MissionReward;} set{m_MissionReward = value;}}
		public cItemParam[] BattleReward{ get{return m_BattleReward;} set{m_BattleReward = value;}}
		public cItemParam[] ItemBox{ get{return m_ItemBox;} set{m_ItemBox = value;}}
		public uint Money{ get{return m_Money;} set{m_Money = value;}}

		private uint m_PlayerExp;
		/// <summary>
		/// All arrays start empty so Serialize has arrays to pass to Serialize_Arr and
		/// Serialize_ObjectArr before Deserialize runs.
		/// </summary>
		private uint[] m_SamuraiExp = new uint[ 0 ];
		private cItemParam[] m_QuestReward = new cItemParam[ 0 ];
		private cItemParam[] m_MissionReward = new cItemParam[ 0 ];
		private cItemParam[] m_BattleReward = new cItemParam[ 0 ];
		private cItemParam[] m_ItemBox = new cItemParam[ 0 ];
		private uint m_Money;

		public override string Serialize(){
			var str =
				"{\"PlayerExp\":" + m_PlayerExp +
				",\"SamuraiExp\":" + Serialize_Arr( m_SamuraiExp, false, false ) +
				",\"QuestReward\":" + Serialize_ObjectArr( m_QuestReward ) +
				",\"MissionReward\":" + Serialize_ObjectArr( m_MissionReward ) +
				",\"BattleReward\":" + Serialize_ObjectArr( m_BattleReward ) +
				",\"ItemBox\":" + Serialize_ObjectArr( m_ItemBox ) +
				",\"Money\":" + m_Money +
				",}";
			return str;
		}

		public override void Deserialize(Dictionary<string, object> dict){
			m_PlayerExp = Cast<uint>(dict, "PlayerExp");
			// SamuraiExp is read with Deserialize_Arr<uint> for plain numbers, while the four
			// reward lists use Deserialize_ObjectArr<cItemParam> to build item objects.
			m_SamuraiExp = Deserialize_Arr<uint>(GetList(dict, "SamuraiExp", false));
			m_QuestReward = Deserialize_ObjectArr<cItemParam>(GetList(dict, "QuestReward", false));
			m_MissionReward = Deserialize_ObjectArr<cItemParam>(GetList(dict, "MissionReward", false));
			m_BattleReward = Deserialize_ObjectArr<cItemParam>(GetList(dict, "BattleReward", false));
			m_ItemBox = Deserialize_ObjectArr<cItemParam>(GetList(dict, "ItemBox", false));
			m_Money = Cast<uint>(dict, "Money");
		}
	}
}
