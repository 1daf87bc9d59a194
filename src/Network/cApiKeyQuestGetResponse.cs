/*
 * Holds the key quest listing. Deserialize parses code, reads story as int values and endtime as
 * strings, each with Deserialize_Arr, and finally reads the Notices list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 鍵クエスト取得レスポンス.
	/// </summary>
	public class cApiKeyQuestGetResponse : aApiResponse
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
		/// story and endtime come from separate lists; nothing here checks that their lengths match
		/// or pairs them by index.
		/// </summary>
		private int[] m_story = new int[0];
		public int[] story { get { return m_story; } set { m_story = value; } }
		private string[] m_endtime = new string[0];
		public string[] endtime { get { return m_endtime; } set { m_endtime = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_story = aParam.Deserialize_Arr<int>(aParam.GetList(dict, "story", false));
			m_endtime = aParam.Deserialize_Arr<string>(aParam.GetList(dict, "endtime", false));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
