/*
 * Reads the battle-end reply: Deserialize maps the code string to eCode, reads reward and bonus as
 * cItemParam arrays and fills the inherited m_Notices. eCode declares only OK = 0.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 戦闘終了レスポンス.
	/// </summary>
	public class cApiBattleEndResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		/// <summary>
		/// Initialised to an empty array so reward is non-null before Deserialize runs; bonus below
		/// follows the same rule.
		/// </summary>
		private cItemParam[] m_reward = new cItemParam[0];
		public cItemParam[] reward { get { return m_reward; } set { m_reward = value; } }
		private cItemParam[] m_bonus = new cItemParam[0];
		public cItemParam[] bonus { get { return m_bonus; } set { m_bonus = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_reward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "reward", false), false);
			m_bonus = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "bonus", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
