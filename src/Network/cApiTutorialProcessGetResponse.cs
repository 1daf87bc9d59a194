/*
 * Receives the tutorial-progress reply. Deserialize stores the code, the process step as an int
 * via Cast<int>, the updated_at text and the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// チュートリアル進行取得レスポンス.
	/// </summary>
	public class cApiTutorialProcessGetResponse : aApiResponse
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
		/// A signed int, which matches the int process field that cApiTutorialProcessSetRequest
		/// sends.
		/// </summary>
		private int m_process;
		public int process { get { return m_process; } set { m_process = value; } }
		private string m_updated_at;
		public string updated_at { get { return m_updated_at; } set { m_updated_at = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_process = aParam.Cast<int>(dict, "process");
			m_updated_at = aParam.GetString(dict, "updated_at");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
