/*
 * Holds the server's reply to a quest jump call, which Deserialize fills in one pass from a
 * decoded key-value dictionary. Each field has a public get/set property. Every array field starts
 * as an empty array, so reads made before Deserialize runs get zero-length arrays rather than
 * null. Deserialize then overwrites each field, including the inherited notice array, with the
 * value read from the key of the same name.
 */
namespace Samurai.Network
{
	public class cApiQuestJumpResponse : aApiResponse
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

		private cItemParam[] m_missionReward = new cItemParam[0];

		public cItemParam[] missionReward
		{
			set { m_missionReward = value; }
			get { return m_missionReward; }
		}


		private uint m_flag;
		public uint flag
		{
			set { m_flag = value; }
			get { return m_flag; }
		}

		private bool m_dlc_update;
		public bool dlc_update
		{
			set { m_dlc_update = value; }
			get { return m_dlc_update; }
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
		
		/// <summary>
		/// Each key is read through the aParam helper that fits the field's type: the code is read
		/// as a string and turned into eCode, missionReward and Notices are read as object arrays,
		/// plain lists go through Deserialize_Arr, and scalars go through Cast. Only the Notices
		/// lookup passes true to GetList and Deserialize_ObjectArr; missionReward passes false.
		/// </summary>
		public override void Deserialize( System.Collections.Generic.Dictionary<string, object> dict )
		{
			m_code = aParam.Deserialize_Enum <eCode> (aParam.GetString(dict, "code"));
			m_missionReward = aParam.Deserialize_ObjectArr <cItemParam> (aParam.GetList(dict, "missionReward"), false);
			m_flag = aParam.Cast<uint>(dict, "flag");
			m_dlc_update = aParam.Cast<bool>(dict, "dlc_update");
			m_itemlist = aParam.Deserialize_Arr <int> ( aParam.GetList(dict, "itemlist") );
			m_itemlist2 = aParam.Deserialize_Arr <int> ( aParam.GetList(dict, "itemlist2") );
			m_moneylist = aParam.Deserialize_Arr <int> ( aParam.GetList(dict, "moneylist") );
			m_map = aParam.Deserialize_Arr <uint> ( aParam.GetList(dict, "map") );
			m_gateflag = aParam.Cast<int>(dict, "gateflag");
			m_chestflag = aParam.Cast<int>(dict, "chestflag");
			m_Notices = aParam.Deserialize_ObjectArr <cNoticeParam> ( aParam.GetList(dict, "Notices", true), true );
		}
	}
}
