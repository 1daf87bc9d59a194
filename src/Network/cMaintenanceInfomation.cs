/*
 * Holds the maintenance notice. Set fills every field at once, Clear calls Set with no maintenance
 * and empty strings, and Text joins the schedule and body for display.
 */
namespace Samurai.Network
{
	/// <summary>
	/// メンテナンスのお知らせ(OfficialInfoMaintenance の応答).
	/// </summary>
	public class cMaintenanceInfomation
	{
		private bool m_IsMaintenance = false;
		private bool m_IsHardwareMaintenance = false;
		private string m_Schedule = string.Empty;
		private string m_Body = string.Empty;

		/// <summary> ソフトメンテナンス中か. </summary>
		public bool IsMaintenance { get { return m_IsMaintenance; } }
		/// <summary> ハードメンテナンス中か. </summary>
		public bool IsHardwareMaintenance { get { return m_IsHardwareMaintenance; } }
		/// <summary> 予定. </summary>
		public string Schedule { get { return m_Schedule; } }
		/// <summary> 本文. </summary>
		public string Body { get { return m_Body; } }

		/// <summary> ダイアログに出す文(予定と本文). </summary>
		public string Text
		{
			get
			{
				// Either part may be empty, and an empty part is dropped with its separator:
				// schedule "" and body "B" give "B", while both set give "S\nB".
				if (string.IsNullOrEmpty(m_Schedule))
				{
					return m_Body;
				}
				if (string.IsNullOrEmpty(m_Body))
				{
					return m_Schedule;
				}
				return m_Schedule + "\n" + m_Body;
			}
		}

		/// <summary> 設定する. </summary>
		public void Set(bool isMaintenance, bool isHardwareMaintenance, string schedule, string body)
		{
			m_IsMaintenance = isMaintenance;
			m_IsHardwareMaintenance = isHardwareMaintenance;
			// Null becomes empty, so Text and the getters never return null.
			m_Schedule = schedule ?? string.Empty;
			m_Body = body ?? string.Empty;
		}

		/// <summary> メンテナンスなしに戻す. </summary>
		public void Clear()
		{
			Set(false, false, string.Empty, string.Empty);
		}
	}
}
