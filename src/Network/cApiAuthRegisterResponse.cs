/*
 * Reads the register reply: Deserialize copies device_id from the parsed JSON dictionary and fills
 * the inherited m_Notices from the Notices list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 端末登録レスポンス.
	/// </summary>
	public class cApiAuthRegisterResponse : aApiResponse
	{
		private string m_device_id;
		public string device_id { get { return m_device_id; } set { m_device_id = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_device_id = aParam.GetString(dict, "device_id");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
