/*
 * Parses the multiplayer result reply into experience values, money, item and reward arrays, a
 * single QuestReward item, a Flag number and the inherited notices. Deserialize reads the keys
 * from one dictionary in the order the fields are declared.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// マルチプレイ結果送信レスポンス.
	/// </summary>
	public class cApiMultiResultResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private int m_PlayerExp;
		public int PlayerExp { get { return m_PlayerExp; } set { m_PlayerExp = value; } }
		private int[] m_SamuraiExp = new int[0];
		public int[] SamuraiExp { get { return m_SamuraiExp; } set { m_SamuraiExp = value; } }
		private int m_Money;
		public int Money { get { return m_Money; } set { m_Money = value; } }
		private cItemParam[] m_Item = new cItemParam[0];
		public cItemParam[] Item { get { return m_Item; } set { m_Item = value; } }
		private cItemParam[] m_BattleReward = new cItemParam[0];
		public cItemParam[] BattleReward { get { return m_BattleReward; } set { m_BattleReward = value; } }
		/// <summary>
		/// A single object rather than an array; it is null until Deserialize creates it.
		/// </summary>
		private cItemParam m_QuestReward;
		public cItemParam QuestReward { get { return m_QuestReward; } set { m_QuestReward = value; } }
		private uint m_Flag;
		public uint Flag { get { return m_Flag; } set { m_Flag = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_PlayerExp = aParam.Cast<int>(dict, "PlayerExp");
			// SamuraiExp is an int array read with Deserialize_Arr, while PlayerExp is a single
			// int.
			m_SamuraiExp = aParam.Deserialize_Arr<int>(aParam.GetList(dict, "SamuraiExp", false));
			m_Money = aParam.Cast<int>(dict, "Money");
			m_Item = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "Item", false), false);
			m_BattleReward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "BattleReward", false), false);
			// A fresh cItemParam is made on each call and then filled from the "QuestReward"
			// sub-dictionary returned by GetHash.
			m_QuestReward = new cItemParam();
			m_QuestReward.Deserialize(aParam.GetHash(dict, "QuestReward"));
			// Read as a uint through Cast<uint> and stored as is, with no interpretation in this
			// class.
			m_Flag = aParam.Cast<uint>(dict, "Flag");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
