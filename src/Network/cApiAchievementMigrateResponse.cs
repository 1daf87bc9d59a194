/*
 * Reads the previous device id and the optional notices from the takeover reply.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// アカウントIDによる引き継ぎレスポンス.
	/// </summary>
	public class cApiAchievementMigrateResponse : aApiResponse
	{
		private string m_old_device_id;
		public string old_device_id { get { return m_old_device_id; } set { m_old_device_id = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_old_device_id = aParam.GetString(dict, "old_device_id");
			// Notices may be absent without a warning; then the array is empty.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
