/*
 * Reads the reply to the slot-extend request. Deserialize parses the result code, casts "Slots" to
 * uint, and fills the inherited Notices field from the parsed JSON dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 所持枠の拡張レスポンス.
	/// </summary>
	public class cApiShopExtendResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private uint m_Slots;
		public uint Slots { get { return m_Slots; } set { m_Slots = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// Read as uint through Cast, the same way money is read in the other shop replies.
			m_Slots = aParam.Cast<uint>(dict, "Slots");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
