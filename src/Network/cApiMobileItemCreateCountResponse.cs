/*
 * Holds the pharmacy count reply: Deserialize takes the result code, a single int under "count"
 * and the inherited notice list from the parsed dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 薬屋の作成回数取得レスポンス.
	/// </summary>
	public class cApiMobileItemCreateCountResponse : aApiResponse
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
		/// The count is zero until Deserialize runs, since int fields default to 0.
		/// </summary>
		private int m_count;
		public int count { get { return m_count; } set { m_count = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_count = aParam.Cast<int>(dict, "count");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
