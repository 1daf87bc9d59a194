/*
 * Reads the campaign reply: Deserialize converts the code string to eCode, reads Param as a
 * cCampaignParam array and fills the inherited m_Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// キャンペーン情報取得レスポンス.
	/// </summary>
	public class cApiCampaignGetResponse : aApiResponse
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
		/// Empty array by default, so Param is non-null before Deserialize assigns the parsed list.
		/// </summary>
		private cCampaignParam[] m_Param = new cCampaignParam[0];
		public cCampaignParam[] Param { get { return m_Param; } set { m_Param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// Param passes false as the last argument to both helpers, whereas the Notices line
			// passes true.
			m_Param = aParam.Deserialize_ObjectArr<cCampaignParam>(aParam.GetList(dict, "Param", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
