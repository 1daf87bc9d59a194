/*
 * Receives the tower-start reply. Deserialize reads the code, Uid, Ap and ApAt, plus the notices,
 * from the parsed dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 塔の挑戦開始レスポンス.
	/// </summary>
	public class cApiTowerStartResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private uint m_Uid;
		public uint Uid { get { return m_Uid; } set { m_Uid = value; } }
		private uint m_Ap;
		public uint Ap { get { return m_Ap; } set { m_Ap = value; } }
		private string m_ApAt;
		public string ApAt { get { return m_ApAt; } set { m_ApAt = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// Uid and Ap go through Cast<uint>, while ApAt is read with GetString and stays a
			// string, with no conversion to a time here.
			m_Uid = aParam.Cast<uint>(dict, "Uid");
			m_Ap = aParam.Cast<uint>(dict, "Ap");
			m_ApAt = aParam.GetString(dict, "ApAt");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
