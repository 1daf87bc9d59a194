/*
 * Holds the reply to opening a key quest. Deserialize parses code, reads key as uint and count as
 * int with Cast, keeps endtime as a string, and reads Notices into the inherited field.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 鍵クエストを開くレスポンス.
	/// </summary>
	public class cApiKeyQuestOpenResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private uint m_key;
		public uint key { get { return m_key; } set { m_key = value; } }
		/// <summary>
		/// count is signed while key is unsigned, so count can hold a negative value.
		/// </summary>
		private int m_count;
		public int count { get { return m_count; } set { m_count = value; } }
		private string m_endtime;
		public string endtime { get { return m_endtime; } set { m_endtime = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_key = aParam.Cast<uint>(dict, "key");
			m_count = aParam.Cast<int>(dict, "count");
			m_endtime = aParam.GetString(dict, "endtime");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
