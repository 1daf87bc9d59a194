/*
 * Turns the local notification reply into a result code, an array of cLocalNotificationParam read
 * from the "Param" key, and the inherited notice list, all in one Deserialize call.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ローカル通知の取得レスポンス.
	/// </summary>
	public class cApiLocalNotificationGetResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private cLocalNotificationParam[] m_Param = new cLocalNotificationParam[0];
		public cLocalNotificationParam[] Param { get { return m_Param; } set { m_Param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// The JSON key here is the capitalized "Param", matching the field, while
			// cApiKunoichiParamsGetResponse reads a lowercase "param".
			m_Param = aParam.Deserialize_ObjectArr<cLocalNotificationParam>(aParam.GetList(dict, "Param", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
