/*
 * Reads the access token, its expires_in value and the optional notices from the token reply.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// アクセストークン取得レスポンス.
	/// </summary>
	public class cApiAuthAccessTokenResponse : aApiResponse
	{
		private string m_access_token;
		public string access_token { get { return m_access_token; } set { m_access_token = value; } }
		private long m_expires_in;
		public long expires_in { get { return m_expires_in; } set { m_expires_in = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_access_token = aParam.GetString(dict, "access_token");
			// A missing value reads as 0, and a numeric string such as "3600" is converted to
			// 3600.
			m_expires_in = aParam.Cast<long>(dict, "expires_in");
			// Notices may be absent without a warning; then the array is empty.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
