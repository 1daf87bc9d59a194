/*
 * Holds one drill set's stat bonuses, ten base values and four special ones, with read-only
 * access. Every value starts at 0, and load leaves them there because it reads nothing from the
 * reader.
 */
namespace Samurai.App.Common
{
	// セットデータ
	public class cDrillSetData
	{
		// パラメータ
		private int m_HP;		// 体力
		private int m_MP;		// 気力
		private int m_Atk;		// 筋力
		private int m_Def;		// 防御
		private int m_MAtk;		// 心力
		private int m_MDef;		// 魔防
		private int m_Agi;		// 敏捷
		private int m_Luck;		// 勝負運
		private int m_Faith;	// 信仰心
		private int m_Care;		// 思いやり
		// 特別パラメータ
		private int m_Sp_Atk;	// 特筋力
		private int m_Sp_Def;	// 特防御
		private int m_Sp_MAtk;	// 特心力
		private int m_Sp_MDef;	// 特魔防
		// ID
		private eDrillSet m_ID = eDrillSet.No001;

		/// <summary>
		/// ID defaults to No001 from its field initializer; the constructor only zeroes the stats.
		/// </summary>
		public cDrillSetData()
		{
			m_HP = 0;
			m_MP = 0;
			m_Atk = 0;
			m_Def = 0;
			m_MAtk = 0;
			m_MDef = 0;
			m_Agi = 0;
			m_Luck = 0;
			m_Faith = 0;
			m_Care = 0;
			m_Sp_Atk = 0;
			m_Sp_Def = 0;
			m_Sp_MAtk = 0;
			m_Sp_MDef = 0;
		}

		public eDrillSet ID { get { return m_ID; } }
		public int HP { get { return m_HP; } }
		public int MP { get { return m_MP; } }
		public int Atk { get { return m_Atk; } }
		public int Def { get { return m_Def; } }
		public int MAtk { get { return m_MAtk; } }
		public int MDef { get { return m_MDef; } }
		public int Agi { get { return m_Agi; } }
		public int Luck { get { return m_Luck; } }
		public int Faith { get { return m_Faith; } }
		public int Care { get { return m_Care; } }
		public int Sp_Atk { get { return m_Sp_Atk; } }
		public int Sp_Def { get { return m_Sp_Def; } }
		public int Sp_MAtk { get { return m_Sp_MAtk; } }
		public int Sp_MDef { get { return m_Sp_MDef; } }
		
		// パラメータ表示用の値
		public int Sp_Atk_Disp { get { return m_Sp_Atk / 10; } }
		/// <summary>
		/// The display values divide by 10 with integer truncation, so 157 shows as 15 and 9 as 0.
		/// </summary>
		public int Sp_Def_Disp { get { return m_Sp_Def / 10; } }
		public int Sp_MAtk_Disp { get { return m_Sp_MAtk / 10; } }
		public int Sp_MDef_Disp { get { return m_Sp_MDef / 10; } }

		public void load( eDrillSet id, cBinaryReader reader )
		{
		}
	}
}
