/*
 * Holds four 13-by-3 tables of battle rates, filled by load from a binary reader that yields
 * integers, each scaled by 0.01 so a stored 75 becomes 0.75f. The tables are read back to back in
 * a fixed order, each row by row, so the stream layout must match that order exactly.
 */
using System.Xml.Serialization;

namespace Samurai.App.Battle
{
	public class cBattleConstantsTableData
	{
        private const int c_Row = 13;
        private const int c_Cell = 3;

        /// <summary>
        /// The arrays are allocated once here; load overwrites them in place, and the getters
        /// return these same arrays, so edits made by a caller change the table itself.
        /// </summary>
        private float[,] m_DamageHitRate = new float[c_Row, c_Cell];
        private float[,] m_SupportRate = new float[c_Row, c_Cell];
        private float[,] m_CriticalRate = new float[c_Row, c_Cell];
        private float[,] m_DownRate = new float[c_Row, c_Cell];

        public cBattleConstantsTableData()
		{
		}

        public float[,] DamageHitRate
        {
            get{ return m_DamageHitRate; }
        }

        public float[,] SupportRate
        {
            get{ return m_SupportRate; }
        }

        public float[,] CriticalRate
        {
            get{ return m_CriticalRate; }
        }

        public float[,] DownRate
        {
            get{ return m_DownRate; }
        }



        /// <summary>
        /// Consumes 4 × 13 × 3 = 156 integers; within each table's block of 39, cell [i, j] takes
        /// the (i * 3 + j)th value.
        /// </summary>
        public void load(cBinaryReader reader)
        {
            for(int i = 0; i < c_Row; i++)
            {
                for(int j = 0; j < c_Cell; j++)
                {
                    m_DamageHitRate[i, j] = 0.01f * reader.getInt();
                }
            }
            for (int i = 0; i < c_Row; i++)
            {
                for (int j = 0; j < c_Cell; j++)
                {
                    m_SupportRate[i, j] = 0.01f * reader.getInt();
                }
            }
            for (int i = 0; i < c_Row; i++)
            {
                for (int j = 0; j < c_Cell; j++)
                {
                    m_CriticalRate[i, j] = 0.01f * reader.getInt();
                }
            }
            for (int i = 0; i < c_Row; i++)
            {
                for (int j = 0; j < c_Cell; j++)
                {
                    m_DownRate[i, j] = 0.01f * reader.getInt();
                }
            }
        }
    }
}
