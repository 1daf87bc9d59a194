/*
 * Receives the tower-end reply. Deserialize copies the response code, the Rewards item list,
 * PlayerExp and the notices from the parsed dictionary into fields.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 塔の挑戦終了レスポンス.
	/// </summary>
	public class cApiTowerEndResponse : aApiResponse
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
		/// Starts as an empty array, so Rewards is not null until something assigns it. Deserialize
		/// replaces it with whatever the helper returns.
		/// </summary>
		private cItemParam[] m_Rewards = new cItemParam[0];
		public cItemParam[] Rewards { get { return m_Rewards; } set { m_Rewards = value; } }
		private uint m_PlayerExp;
		public uint PlayerExp { get { return m_PlayerExp; } set { m_PlayerExp = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_Rewards = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "Rewards", false), false);
			m_PlayerExp = aParam.Cast<uint>(dict, "PlayerExp");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
