/*
 * Reads a weapon sale reply into its fields: the result code, the "kunoichi" list of uint values,
 * the "money" amount, and the inherited notice list. Each setter replaces its field, and the array
 * fields start as empty arrays.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器の売却レスポンス.
	/// </summary>
	public class cApiWeaponSellResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private uint[] m_kunoichi = new uint[0];
		public uint[] kunoichi { get { return m_kunoichi; } set { m_kunoichi = value; } }
		private uint m_money;
		public uint money { get { return m_money; } set { m_money = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			// The whole array is replaced by what the reply carries, not merged with the previous
			// contents.
			m_kunoichi = aParam.Deserialize_Arr<uint>(aParam.GetList(dict, "kunoichi", false));
			m_money = aParam.Cast<uint>(dict, "money");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
