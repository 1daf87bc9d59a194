/*
 * Reads the reply to the rarity-composite request. Deserialize takes the result code, casts money
 * to uint, and rebuilds the "param" object into a new cSamuraiParam. It then fills the inherited
 * Notices field.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 侍のレアリティ合成レスポンス.
	/// </summary>
	public class cApiSamuraiRarityCompositeResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private uint m_money;
		public uint money { get { return m_money; } set { m_money = value; } }
		private cSamuraiParam m_param;
		public cSamuraiParam param { get { return m_param; } set { m_param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_money = aParam.Cast<uint>(dict, "money");
			// A fresh object is made per call, so the param from an earlier reply is not
			// overwritten in place.
			m_param = new cSamuraiParam();
			m_param.Deserialize(aParam.GetHash(dict, "param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
