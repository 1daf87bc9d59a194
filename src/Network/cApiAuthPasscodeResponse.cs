/*
 * Holds the reply to the passcode request: Deserialize reads passcode, expires_in as a long and
 * the Notices list from the parsed JSON dictionary, storing Notices in the inherited m_Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 引き継ぎパスコード発行レスポンス.
	/// </summary>
	public class cApiAuthPasscodeResponse : aApiResponse
	{
		private string m_passcode;
		public string passcode { get { return m_passcode; } set { m_passcode = value; } }
		private long m_expires_in;
		public long expires_in { get { return m_expires_in; } set { m_expires_in = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_passcode = aParam.GetString(dict, "passcode");
			m_expires_in = aParam.Cast<long>(dict, "expires_in");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
