/*
 * Reads the reply to accepting a batch of friend requests. Deserialize fills the result code and
 * the inherited Notices list from one parsed dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// フレンド申請の一括承認レスポンス.
	/// </summary>
	public class cApiFriendListAcceptResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
			/// <summary>
			/// The values are explicit, so FriendNoCapacity and FriendNoMyCapacity stay at 3 and 4,
			/// matching the single-accept reply's codes.
			/// </summary>
			FriendNoCapacity = 3,
			FriendNoMyCapacity = 4,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
