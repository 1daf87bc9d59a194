using Samurai.App.Home;

namespace Samurai.App.Field
{
	/// <summary>
	/// リザルト画面に出す値. 通常のクエストはフィールドデータから, スキップチケットはその結果から取る.
	/// </summary>
	public class cFieldUIResultParam
	{
		private cFieldData m_FieldData = null;
		private bool m_IsSkipTicket = false;
		private int m_ID = 0;
		private int m_PlayerExp = 0;
		private int m_Money = 0;
		/// <summary> 魔窟はクエストでないので侍の経験値は 0 (結果画面は侍ごとの行を作る). </summary>
		private int[] m_SamuraiExp = new int[4];

		/// <summary> 通常のクエストのフィールドデータ(スキップチケットなら null). </summary>
		public cFieldData FieldData { get { return m_FieldData; } }
		/// <summary> スキップチケットの結果か. </summary>
		public bool IsSkipTicket { get { return m_IsSkipTicket; } }
		/// <summary> クエスト ID. </summary>
		public int ID { get { return m_ID; } }
		/// <summary> プレイヤーの取得経験値. </summary>
		public int PlayerExp { get { return m_PlayerExp; } }
		/// <summary> 取得色彩. </summary>
		public int Money { get { return m_Money; } }
		/// <summary> 侍ごとの取得経験値. </summary>
		public int[] SamuraiExp { get { return m_SamuraiExp; } }

		/// <summary> 通常のクエストの結果にする. </summary>
		public void SetNormalQuest(cFieldData data)
		{
			m_FieldData = data;
			m_IsSkipTicket = false;
			m_ID = data.ID;
			m_PlayerExp = data.PlayerExp;
			m_Money = data.MoneyResult;
			m_SamuraiExp = data.SamuraiExp;
		}

		/// <summary> スキップチケットの結果にする. </summary>
		public void SetSkipTicketResult(cSkipTicketResultParam param)
		{
			m_FieldData = null;
			m_IsSkipTicket = true;
			m_ID = param.ID;
			m_PlayerExp = (int)param.TotalPlayerExp;
			m_Money = (int)param.TotalMoney;
			m_SamuraiExp = System.Array.ConvertAll(param.TotalSamuraiExp, exp => (int)exp);
		}
	}
}
