/*
 * Parses the mission list reply: Deserialize stores the result code, the cMissionParam array under
 * "MissionList" and the inherited notices; cApiMissionRewardGetResponse reads the same key into
 * the same type.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ミッション一覧取得レスポンス.
	/// </summary>
	public class cApiMissionListGetResponse : aApiResponse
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
		/// The array is empty, not null, until Deserialize replaces it with the parsed array.
		/// </summary>
		private cMissionParam[] m_MissionList = new cMissionParam[0];
		public cMissionParam[] MissionList { get { return m_MissionList; } set { m_MissionList = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_MissionList = aParam.Deserialize_ObjectArr<cMissionParam>(aParam.GetList(dict, "MissionList", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
