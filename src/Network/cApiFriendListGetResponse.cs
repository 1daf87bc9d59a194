/*
 * Reads the reply that returns a friend list. Deserialize fills the result code, the friends array
 * of cFriendParam entries and the inherited Notices list from one parsed dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// フレンドリスト取得レスポンス.
	/// </summary>
	public class cApiFriendListGetResponse : aApiResponse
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
		/// Starts as an empty array, so friends is not null before Deserialize runs.
		/// </summary>
		private cFriendParam[] m_friends = new cFriendParam[0];
		public cFriendParam[] friends { get { return m_friends; } set { m_friends = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_friends = aParam.Deserialize_ObjectArr<cFriendParam>(aParam.GetList(dict, "friends", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
