/*
 * Holds the quest skip reply: the result code; the money, ap and life counts with the ap_at and
 * life_at strings; and an array of cQuestResultParam results. Deserialize fills all of these plus
 * the inherited notices.
 */
namespace Samurai.Network
{
	public class cApiQuestSkipResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}

		private eCode m_code;
		public eCode code
		{
			set { m_code = value; }
			get { return m_code; }
		}

		private uint m_money;

		public uint money
		{
			set { m_money = value; }
			get { return m_money; }
		}

		private uint m_ap;

		public uint ap
		{
			set { m_ap = value; }
			get { return m_ap; }
		}

		private string m_ap_at;

		public string ap_at
		{
			set { m_ap_at = value; }
			get { return m_ap_at; }
		}

		private uint m_life;

		public uint life
		{
			set { m_life = value; }
			get { return m_life; }
		}

		private string m_life_at;

		public string life_at
		{
			set { m_life_at = value; }
			get { return m_life_at; }
		}

		private cQuestResultParam[] m_results = new cQuestResultParam[0];

		public cQuestResultParam[] results
		{
			set { m_results = value; }
			get { return m_results; }
		}

		/// <summary>
		/// ap_at and life_at are kept as the raw strings returned by GetString and are not parsed.
		/// The results array is read with false as the last flag, where Notices passes true.
		/// </summary>
		public override void Deserialize( System.Collections.Generic.Dictionary<string, object> dict )
		{
			m_code = aParam.Deserialize_Enum <eCode> (aParam.GetString(dict, "code"));
			m_results = aParam.Deserialize_ObjectArr <cQuestResultParam> ( aParam.GetList(dict, "results"), false );
			m_money = aParam.Cast <uint> (dict, "money");
			m_ap = aParam.Cast <uint> (dict, "ap");
			m_ap_at = aParam.GetString(dict, "ap_at");
			m_life = aParam.Cast <uint> (dict, "life");
			m_life_at = aParam.GetString(dict, "life_at");
			m_Notices = aParam.Deserialize_ObjectArr <cNoticeParam> ( aParam.GetList(dict, "Notices", true), true );
		}
	}
}
