/*
 * Receives the training-start reply. Deserialize stores the code, the finish value as an unparsed
 * string, and the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 修行開始レスポンス.
	/// </summary>
	public class cApiTrainingStartResponse : aApiResponse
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
		/// Left null until Deserialize or the setter assigns it. Any conversion of this text is up
		/// to the caller.
		/// </summary>
		private string m_finish;
		public string finish { get { return m_finish; } set { m_finish = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_finish = aParam.GetString(dict, "finish");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
