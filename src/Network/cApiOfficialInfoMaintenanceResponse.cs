/*
 * Holds the reply to the maintenance-information request. The result code comes from the shared
 * Errors.APIErrorCode enum instead of a class-local eCode, alongside two flags and two message
 * strings. Deserialize reads each value from the parsed JSON dictionary by its key, then fills the
 * inherited Notices field.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// メンテナンス情報取得レスポンス.
	/// </summary>
	public class cApiOfficialInfoMaintenanceResponse : aApiResponse
	{
		private Errors.APIErrorCode m_code;
		public Errors.APIErrorCode code { get { return m_code; } set { m_code = value; } }
		private bool m_is_maintenance;
		public bool is_maintenance { get { return m_is_maintenance; } set { m_is_maintenance = value; } }
		private bool m_hardware_maintenance;
		public bool hardware_maintenance { get { return m_hardware_maintenance; } set { m_hardware_maintenance = value; } }
		private string m_message_schedule;
		public string message_schedule { get { return m_message_schedule; } set { m_message_schedule = value; } }
		private string m_message_body;
		public string message_body { get { return m_message_body; } set { m_message_body = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<Errors.APIErrorCode>(aParam.GetString(dict, "code"));
			// The two flags are read with aParam.Cast<bool> straight from the dictionary, while
			// both messages go through GetString.
			m_is_maintenance = aParam.Cast<bool>(dict, "is_maintenance");
			m_hardware_maintenance = aParam.Cast<bool>(dict, "hardware_maintenance");
			m_message_schedule = aParam.GetString(dict, "message_schedule");
			m_message_body = aParam.GetString(dict, "message_body");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
