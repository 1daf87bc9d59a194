/*
 * Holds one weapon experience entry; load reads level and limit as 16-bit values and then
 * experience as a 32-bit int, in that order. RareLevelMax is a public field set to 5 and is not
 * read from the stream.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// 経験値データ
    /// </summary>
    public class cWeaponExpData
    {

        //---------------------
        // 定数
        //---------------------
        public int RareLevelMax = 5;

        //---------------------
        // プライベート
        //---------------------
        private int m_Level;
        private int m_Exp;
        private eExpLimitLevel m_Limit;


        public int Level { get { return m_Level; } }
        public int Exp { get { return m_Exp; } }
        public eExpLimitLevel Limit { get { return m_Limit; } }

        public void load(cBinaryReader reader)
        {
            m_Level = reader.getShort();
            m_Limit = (eExpLimitLevel)reader.getShort();
            m_Exp = reader.getInt();
        }
    }
}
