/*
 * Fills a reply's result code and notice list from a parsed dictionary; code reflects the server
 * only after Deserialize.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ミッション達成の送信レスポンス.
	/// </summary>
	public class cApiSendMissionResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			// The code arrives as a string and is converted to eCode, whose only named member is
			// OK.
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
