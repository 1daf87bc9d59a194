/*
 * Receives the tower-info reply, filling the response code, a cTowerParam array from "Params" and
 * the notices from the parsed dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 塔の情報取得レスポンス.
	/// </summary>
	public class cApiTowerParamResponse : aApiResponse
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
		/// Stays empty rather than null until Deserialize or the setter replaces it, so callers can
		/// iterate it on an unread response.
		/// </summary>
		private cTowerParam[] m_Params = new cTowerParam[0];
		public cTowerParam[] Params { get { return m_Params; } set { m_Params = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_Params = aParam.Deserialize_ObjectArr<cTowerParam>(aParam.GetList(dict, "Params", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
