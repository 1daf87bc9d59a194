/*
 * Reads the reply to the samurai-parameter query. Deserialize parses "code" into eCode and turns
 * the "param" list into a cSamuraiParam array, then fills the inherited Notices field.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 侍パラメータ取得レスポンス.
	/// </summary>
	public class cApiSamuraiParamsGetResponse : aApiResponse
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
		/// Empty array until Deserialize runs, so param is not null on a fresh instance.
		/// </summary>
		private cSamuraiParam[] m_param = new cSamuraiParam[0];
		public cSamuraiParam[] param { get { return m_param; } set { m_param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_param = aParam.Deserialize_ObjectArr<cSamuraiParam>(aParam.GetList(dict, "param", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
