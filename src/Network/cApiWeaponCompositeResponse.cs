/*
 * Receives the weapon-composite reply. Deserialize fills the code, the kunoichi uint array, money,
 * a fresh cWeaponParam from the nested "param" object, and the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器の合成レスポンス.
	/// </summary>
	public class cApiWeaponCompositeResponse : aApiResponse
	{
		/// <summary> レスポンスコード </summary>
		public enum eCode
		{
			/// <summary> 成功 </summary>
			OK = 0,
			/// <summary>
			/// Besides OK, these two codes are named after the request's campaign_success and
			/// campaign_discount flags.
			/// </summary>
			CampaignSuccessIsGone = 12,
			CampaignDiscountIsGone = 13,
		}

		private eCode m_code;
		public eCode code { get { return m_code; } set { m_code = value; } }
		private uint[] m_kunoichi = new uint[0];
		public uint[] kunoichi { get { return m_kunoichi; } set { m_kunoichi = value; } }
		private uint m_money;
		public uint money { get { return m_money; } set { m_money = value; } }
		private cWeaponParam m_param;
		public cWeaponParam param { get { return m_param; } set { m_param = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(dict, "code"));
			m_kunoichi = aParam.Deserialize_Arr<uint>(aParam.GetList(dict, "kunoichi", false));
			m_money = aParam.Cast<uint>(dict, "money");
			// A new object is allocated on each call, so a cWeaponParam returned by an earlier
			// read is not changed. The field stays null until the first Deserialize.
			m_param = new cWeaponParam();
			m_param.Deserialize(aParam.GetHash(dict, "param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
