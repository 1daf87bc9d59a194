/*
 * Reads the mission reward reply. Deserialize takes the reward items, an Ap number with its ApAt
 * string, a fresh mission list, a PresentCount and the inherited notices from one dictionary, in
 * that order.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ミッション報酬受け取りレスポンス.
	/// </summary>
	public class cApiMissionRewardGetResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private cItemParam[] m_rewardItems = new cItemParam[0];
		public cItemParam[] rewardItems { get { return m_rewardItems; } set { m_rewardItems = value; } }
		private uint m_Ap;
		public uint Ap { get { return m_Ap; } set { m_Ap = value; } }
		/// <summary>
		/// Kept as the raw string from GetString, with no conversion done in this class.
		/// </summary>
		private string m_ApAt;
		public string ApAt { get { return m_ApAt; } set { m_ApAt = value; } }
		private cMissionParam[] m_MissionList = new cMissionParam[0];
		public cMissionParam[] MissionList { get { return m_MissionList; } set { m_MissionList = value; } }
		/// <summary>
		/// This is a signed int read with Cast&lt;int&gt;, while Ap uses Cast&lt;uint&gt;.
		/// </summary>
		private int m_PresentCount;
		public int PresentCount { get { return m_PresentCount; } set { m_PresentCount = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_rewardItems = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "rewardItems", false), false);
			m_Ap = aParam.Cast<uint>(dict, "Ap");
			m_ApAt = aParam.GetString(dict, "ApAt");
			// Uses the same key and element type as cApiMissionListGetResponse does for its
			// MissionList.
			m_MissionList = aParam.Deserialize_ObjectArr<cMissionParam>(aParam.GetList(dict, "MissionList", false), false);
			m_PresentCount = aParam.Cast<int>(dict, "PresentCount");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
