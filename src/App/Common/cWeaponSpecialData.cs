/*
 * Holds one weapon's special data read from a binary stream: stat modifiers, an added effect with
 * its activation rate, and a fixed list of restricted character IDs. load must run before the stat
 * properties or check are used, since it fills every field. check tests whether a given character
 * ID is in the restricted list.
 */
namespace Samurai.App.Common
{
    public class cWeaponSpecialData
    {
        //-----------------------------------
        //定数
        //-----------------------------------
        private const int SamuraiMax = 6;	//武将を選択できる最大数
        //-----------------------------------
        //メンバ変数
        //-----------------------------------
        private cSamuraiParam m_Param;//武器補正
        /// <summary>
        /// Added effect, decoded from a single byte in load.
        /// </summary>
        private eWeaponEffect m_Effect;//武器付加効果
        /// <summary>
        /// Activation rate, read as a single byte, so its range is 0 to 255.
        /// </summary>
        private int m_Ratio;//効果の発現率
        /// <summary>
        /// Always SamuraiMax (6) entries, each filled by load from the stream.
        /// </summary>
        private eSamurai[] m_Samurai = new eSamurai[SamuraiMax];//制限武将ID

        //-----------------------------------
        //プロパティ
        //-----------------------------------
        public eWeaponEffect Effect { get { return m_Effect; } }
        public int EffectRatio { get { return m_Ratio; } }
        public int HP { get { return m_Param.HP; } }
        public int MP { get { return m_Param.MP; } }
        public int Atk { get { return m_Param.Atk; } }
        public int Def { get { return m_Param.Def; } }
        public int MAtk { get { return m_Param.MAtk; } }
        public int MDef { get { return m_Param.MDef; } }
        public int Agi { get { return m_Param.Agi; } }
        public int Luck { get { return m_Param.Luck; } }
        public int Faith { get { return m_Param.Faith; } }
        public int Care { get { return m_Param.Care; } }
        public int Sp_Atk { get { return m_Param.Sp_Atk; } }
        public int Sp_Def { get { return m_Param.Sp_Def; } }
        public int Sp_MAtk { get { return m_Param.Sp_MAtk; } }
        public int Sp_MDef { get { return m_Param.Sp_MDef; } }

        //-----------------------------------
        //メソッド
        //-----------------------------------
        public void load(cBinaryReader reader)
        {
            // The read order defines the record layout: 14 ints, a byte for the effect, a byte for
            // the rate, then 6 ushorts. Changing the order would misread every later field.
            int hp = reader.getInt();
            int mp = reader.getInt();
            int atk = reader.getInt();
            int def = reader.getInt();
            int matk = reader.getInt();
            int mdef = reader.getInt();
            int agi = reader.getInt();
            int luck = reader.getInt();
            int faith = reader.getInt();
            int care = reader.getInt();
            int sp_atk = reader.getInt();
            int sp_def = reader.getInt();
            int sp_matk = reader.getInt();
            int sp_mdef = reader.getInt();
            m_Param = new cSamuraiParam(hp, mp, atk, def, matk, mdef, agi, luck, faith, care, sp_atk, sp_def, sp_matk, sp_mdef);
            m_Effect = (eWeaponEffect)reader.getByte();
            m_Ratio = reader.getByte();
            // Reads exactly SamuraiMax ushort IDs, one for each slot.
            for (int i = 0; i < SamuraiMax; ++i)
            {
                m_Samurai[i] = (eSamurai)reader.getUShort();
            }
        }
        public bool check(eSamurai id)
        {
            // Non never matches, so slots that hold Non give no false positive for a Non query.
            if (id != eSamurai.Non)
            {
                for (int i = 0; i < SamuraiMax; ++i)
                {
                    if (m_Samurai[i] == id)
                    {
                        return true;
                    }
                }
            }

            // Returned for Non or for any ID that appears in none of the six slots.
            return false;
        }
    }
}
