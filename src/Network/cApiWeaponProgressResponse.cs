/*
 * Receives the weapon-progress reply. Deserialize stores the code, one cWeaponParam built from the
 * nested "param" object, and the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器の進化レスポンス.
	/// </summary>
	public class cApiWeaponProgressResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private cWeaponParam m_param;
		public cWeaponParam param { get { return m_param; } set { m_param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// A new object per call keeps an earlier read's cWeaponParam unchanged. The field
			// stays null until Deserialize runs.
			m_param = new cWeaponParam();
			m_param.Deserialize(aParam.GetHash(dict, "param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
