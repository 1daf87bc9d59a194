/*
 * Holds one PvP ranking row (a nested samurai record plus rank, name, level, combat power and a
 * rank point value) and turns it into text and back from a dictionary. SamuraiData is written
 * through its own Serialize, and read back from a nested dictionary obtained with GetHash.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cPvpRankingParam : aParam {

		public cPvpRankingParam(){
		}

		public cSamuraiParam SamuraiData{ get{return m_SamuraiData;} set{m_SamuraiData = value;}}
		public uint Rank{ get{return m_Rank;} set{m_Rank = value;}}
		public string Name{ get{return m_Name;} set{m_Name = value;}}
		public byte Level{ get{return m_Level;} set{m_Level = value;}}
		public uint CombatPower{ get{return m_CombatPower;} set{m_CombatPower = value;}}
		public uint StandardRankPoint{ get{return m_StandardRankPoint;} set{m_StandardRankPoint = value;}}

		private cSamuraiParam m_SamuraiData;
		private uint m_Rank;
		private string m_Name;
		private byte m_Level;
		private uint m_CombatPower;
		private uint m_StandardRankPoint;

		public override string Serialize(){
			// A null SamuraiData is written as the literal null. Otherwise the nested object's own
			// Serialize output is embedded inline at this key.
			var str =
				"{\"SamuraiData\":" + ((m_SamuraiData != null)?(m_SamuraiData.Serialize() ):"null") +
				",\"Rank\":" + m_Rank +
				",\"Name\":\"" + m_Name + "\"" +
				",\"Level\":" + m_Level +
				",\"CombatPower\":" + m_CombatPower +
				",\"StandardRankPoint\":" + m_StandardRankPoint +
				",}";
			return str;
		}

		public override void Deserialize(Dictionary<string, object> dict){
			// SamuraiData is always replaced by a new cSamuraiParam before being filled. After
			// this call it is set, even in a case where Serialize would have written null.
			m_SamuraiData = new cSamuraiParam();
			m_SamuraiData.Deserialize(GetHash(dict, "SamuraiData"));

			m_Rank = Cast<uint>(dict, "Rank");
			m_Name = GetString(dict, "Name");
			m_Level = Cast<byte>(dict, "Level");
			m_CombatPower = Cast<uint>(dict, "CombatPower");
			m_StandardRankPoint = Cast<uint>(dict, "StandardRankPoint");
		}
	}
}
