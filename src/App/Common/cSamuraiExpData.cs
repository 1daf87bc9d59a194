/*
 * Holds one experience table row — a level, a limit type and an experience value — plus growth
 * multipliers per rarity, all read by load. The growth arrays are created in load, so the growth
 * getters need load to have run; rarities at or above RareLevelMax use the last row, e.g. a rarity
 * of 7 reads row 4.
 */
namespace Samurai.App.Common
{
	public class cSamuraiExpData
	{
		public const int RareLevelMax = 5;

		private int m_Level;	// 経験値テーブルに従ったレベル
		private int m_Exp;
		private eExpLimitLevel m_Limit;
		private float[,] m_Growth;		// [レアリティ, ファミリー]の成長補正
		private float[] m_AgiGrowth;	// [レアリティ]の成長補正
		private float[] m_CareGrowth;	// [レアリティ]の成長補正

		public cSamuraiExpData()
		{
		}

		public int Level
		{
			get
			{
				return m_Level;
			}
		}

		public int Exp
		{
			get
			{
				return m_Exp;
			}
		}

		public eExpLimitLevel Limit
		{
			get
			{
				return m_Limit;
			}
		}

		public float getGrowthParam(eRare rare, eGrowthType grow)
		{
			int r = (int)rare < RareLevelMax ? (int)rare : RareLevelMax - 1;
			int g = (int)grow;

			// The second dimension has 3 entries, so the growth type's value indexes 0 to 2.
			return m_Growth[r, g];
		}

		public float getAgilityGrowthParam(eRare rare)
		{
			int r = (int)rare < RareLevelMax ? (int)rare : RareLevelMax - 1;
			return m_AgiGrowth[r];
		}

		public float getCareGrowthParam(eRare rare)
		{
			int r = (int)rare < RareLevelMax ? (int)rare : RareLevelMax - 1;
			return m_CareGrowth[r];
		}

		public void load(cBinaryReader reader)
		{
			m_Level = reader.getShort();
			m_Limit = (eExpLimitLevel)reader.getShort();
			m_Exp = reader.getInt();

			m_Growth = new float[RareLevelMax, 3];
			m_AgiGrowth = new float[RareLevelMax];
			m_CareGrowth = new float[RareLevelMax];

			for (int i = 0; i < RareLevelMax; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					// Values are stored as thousandths: a short of 1250 becomes 1.25.
					m_Growth[i, j] = reader.getShort() / 1000f;
				}
			}

			for (int i = 0; i < RareLevelMax; i++)
			{
				m_AgiGrowth[i] = reader.getShort() / 1000f;
			}

			for (int i = 0; i < RareLevelMax; i++)
			{
				m_CareGrowth[i] = reader.getShort() / 1000f;
			}
		}
	}

}
