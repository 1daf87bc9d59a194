/*
 * Reads the reply to a player search. Deserialize fills the result code, the exist flag, a single
 * cFriendParam and the inherited Notices list from one parsed dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// プレイヤー検索レスポンス.
	/// </summary>
	public class cApiFriendGetResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private bool m_exist;
		public bool exist { get { return m_exist; } set { m_exist = value; } }
		private cFriendParam m_param;
		public cFriendParam param { get { return m_param; } set { m_param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_exist = aParam.Cast<bool>(dict, "exist");
			// Each call builds a fresh cFriendParam and fills it from the param hash. This happens
			// whatever exist holds, so param is replaced even when exist is false.
			m_param = new cFriendParam();
			m_param.Deserialize(aParam.GetHash(dict, "param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
