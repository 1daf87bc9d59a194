/*
 * Holds the quest start reply: the result code, uid, the itemlist and moneylist arrays, the Ap and
 * Life counts with their ApAt and LifeAt strings, and the inherited notices. Both lists start as
 * empty arrays. Deserialize replaces each field from the decoded dictionary, reading the lists
 * through Deserialize_Arr<int> and the counts through Cast<uint>.
 */
using System.Collections.Generic;



namespace Samurai.Network
{
	public class cApiQuestStartResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}

		private eCode m_code;
		public eCode code
		{
			set { m_code = value;}
			get { return m_code;}
		}
		private uint m_uid; 

		public uint uid
		{
			set { m_uid = value; }
			get {return m_uid;}
		}
		private int[] m_itemlist = new int[0];

		public int[] itemlist
		{
			set { m_itemlist = value; }
			get { return m_itemlist; }
		}

		private int[] m_moneylist = new int[0];

		public int[] moneylist
		{
			set { m_moneylist = value; }
			get { return m_moneylist; }
		}
		private uint m_Ap;

		public uint Ap
		{
			set { m_Ap = value; }
			get { return m_Ap; }
		}

		private string m_ApAt;

		public string ApAt
		{
			set { m_ApAt = value; }
			get { return m_ApAt; }
		}

		private uint m_Life;

		public uint Life
		{
			set { m_Life = value; }
			get { return m_Life; }
		}

		private string m_LifeAt;

		public string LifeAt
		{
			set { m_LifeAt = value; }
			get { return m_LifeAt; }
		}

		/// <summary>
		/// Reads only these keys; itemlist2, map and the gate and chest flags found in the startmap
		/// reply are not read here.
		/// </summary>
		public override void Deserialize( System.Collections.Generic.Dictionary<string, object> dict )
		{
			m_code = aParam.Deserialize_Enum <eCode> (aParam.GetString(dict, "code"));
			m_uid = aParam.Cast <uint> (dict, "uid");
			m_itemlist = aParam.Deserialize_Arr <int> ( aParam.GetList(dict, "itemlist") );
			m_moneylist = aParam.Deserialize_Arr <int> ( aParam.GetList(dict, "moneylist") );
			m_Ap = aParam.Cast <uint> (dict, "Ap");
			m_ApAt = aParam.GetString(dict, "ApAt");
			m_Life = aParam.Cast <uint> (dict, "Life");
			m_LifeAt = aParam.GetString(dict, "LifeAt");
			m_Notices = aParam.Deserialize_ObjectArr <cNoticeParam> ( aParam.GetList(dict, "Notices", true), true );
		}
	}
}
