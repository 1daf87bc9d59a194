/*
 * Reads the reply to the kunoichi parameter request into a result code, an array of cKunoichiParam
 * and the inherited notice list; cApiKunoichiParamsGetRequest names this type in its
 * createResponseData.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// くノ一パラメータ取得レスポンス.
	/// </summary>
	public class cApiKunoichiParamsGetResponse : aApiResponse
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
		/// Starts as an empty array, so callers that read it before Deserialize get no entries
		/// rather than null.
		/// </summary>
		private cKunoichiParam[] m_param = new cKunoichiParam[0];
		public cKunoichiParam[] param { get { return m_param; } set { m_param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_param = aParam.Deserialize_ObjectArr<cKunoichiParam>(aParam.GetList(dict, "param", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
