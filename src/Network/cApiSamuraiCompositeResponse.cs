/*
 * Holds the composite reply: a result code, which can be OK, CampaignSuccessIsGone or
 * CampaignDiscountIsGone; the resulting cSamuraiParam; a kunoichi array; money; and the inherited
 * notices.
 */
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cApiSamuraiCompositeResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
			CampaignSuccessIsGone = 12,
			CampaignDiscountIsGone = 13,
		}

		private eCode m_code;
		public eCode code
		{
			set { m_code = value; }
			get { return m_code; }
		}

		private cSamuraiParam m_param;

		public cSamuraiParam param
		{
			set { m_param = value; }
			get { return m_param; }
		}

		private uint[] m_kunoichi = new uint[0];
		public uint[] kunoichi
		{
			set { m_kunoichi = value; }
			get { return m_kunoichi; }
		}

		private uint m_money;

		public uint money
		{
			set { m_money = value; }
			get { return m_money; }
		}

		/// <summary>
		/// A new cSamuraiParam is created on every call and filled from the nested "param"
		/// dictionary, so a reference taken from an earlier call keeps its old values.
		/// </summary>
		public override void Deserialize( System.Collections.Generic.Dictionary<string, object> dict )
		{
			m_code = aParam.Deserialize_Enum <eCode> (aParam.GetString(dict, "code"));
			m_param = new cSamuraiParam();
			m_param.Deserialize( aParam.GetHash(dict, "param") );
			m_kunoichi = aParam.Deserialize_Arr <uint> ( aParam.GetList(dict, "kunoichi") );
			m_money = aParam.Cast<uint>(dict, "money");
			m_Notices = aParam.Deserialize_ObjectArr <cNoticeParam> ( aParam.GetList(dict, "Notices", true), true );
		}
	}
}
