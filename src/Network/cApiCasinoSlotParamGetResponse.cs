/*
 * Reads the slot-info reply: Deserialize converts the code string to eCode, builds a
 * cCasinoSlotParam from the nested param hash and fills the inherited m_Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// スロットの情報取得レスポンス.
	/// </summary>
	public class cApiCasinoSlotParamGetResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private cCasinoSlotParam m_param;
		public cCasinoSlotParam param { get { return m_param; } set { m_param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// A new cCasinoSlotParam is created on each Deserialize call and then filled from the
			// param hash, replacing any earlier object.
			m_param = new cCasinoSlotParam();
			m_param.Deserialize(aParam.GetHash(dict, "param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
