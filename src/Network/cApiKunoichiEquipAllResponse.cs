/*
 * Holds the reply to equipping a kunoichi all at once. Deserialize parses code, reads result_items
 * into cItemParam objects, then reads the Notices list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// くノ一の一括装備レスポンス.
	/// </summary>
	public class cApiKunoichiEquipAllResponse : aApiResponse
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
		/// This starts as an empty array, so result_items reads as length zero rather than null
		/// before Deserialize runs.
		/// </summary>
		private cItemParam[] m_result_items = new cItemParam[0];
		public cItemParam[] result_items { get { return m_result_items; } set { m_result_items = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_result_items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(dict, "result_items", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
