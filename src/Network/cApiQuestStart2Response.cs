/*
 * Holds the reply to a quest startmap call: a uid value; the itemlist, itemlist2 and moneylist
 * arrays; a map array; Ap and Life counts with their time strings; and the gate and chest flags.
 * Array fields begin empty, so reads made before Deserialize see zero-length arrays. Deserialize
 * replaces every field from the dictionary in one pass.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiQuestStart2Response : aApiResponse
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
		
		private int[] m_itemlist2 = new int[0];
		
		public int[] itemlist2
		{
			set { m_itemlist2 = value; }
			get { return m_itemlist2; }
		}

		private int[] m_moneylist = new int[0];

		public int[] moneylist
		{
			set { m_moneylist = value; }
			get { return m_moneylist; }
		}

		private uint[] m_map = new uint[0];

		public uint[] map
		{
			set { m_map = value; }
			get { return m_map; }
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

		//ゲートをクリアしたか
		private int m_gateflag;

		public int gateflag
		{
			set { m_gateflag = value; }
			get { return m_gateflag; }
		}
		
		//金箱か
		private int m_chestflag;
		
		public int chestflag
		{
			set { m_chestflag = value; }
			get { return m_chestflag; }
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
		/// Keys are capitalised the same way as the properties, so Ap, ApAt, Life and LifeAt are
		/// read from "Ap", "ApAt", "Life" and "LifeAt", unlike the lowercase ap and ap_at of the
		/// skip reply. The two flags are read as int through Cast&lt;int&gt;, not as bool. Only the
		/// Notices lookup passes true to GetList.
		/// </summary>
		public override void Deserialize( System.Collections.Generic.Dictionary<string, object> dict )
		{
			m_code = aParam.Deserialize_Enum <eCode> (aParam.GetString(dict, "code"));
			m_uid = aParam.Cast <uint> (dict, "uid");
			m_itemlist = aParam.Deserialize_Arr <int> ( aParam.GetList(dict, "itemlist") );
			m_itemlist2 = aParam.Deserialize_Arr <int> ( aParam.GetList(dict, "itemlist2") );
			m_moneylist = aParam.Deserialize_Arr <int> ( aParam.GetList(dict, "moneylist") );
			m_map = aParam.Deserialize_Arr <uint> ( aParam.GetList(dict, "map") );
			m_Ap = aParam.Cast <uint> (dict, "Ap");
			m_ApAt = aParam.GetString(dict, "ApAt");
			m_gateflag = aParam.Cast<int>(dict, "gateflag");
			m_chestflag = aParam.Cast<int>(dict, "chestflag");
			m_Life = aParam.Cast <uint> (dict, "Life");
			m_LifeAt = aParam.GetString(dict, "LifeAt");
			m_Notices = aParam.Deserialize_ObjectArr <cNoticeParam> ( aParam.GetList(dict, "Notices", true), true );
		}
	}
}
