/*
 * Holds ten float multipliers for battle stats, from Atk to Sp_MAtk, each starting at 1.0. The
 * properties read and write the fields directly with no range checks, so zero, negative or very
 * large values are kept exactly as set. reset puts all ten back to 1.0 at once.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    public class cBoostParam
    {
        /// <summary>
        /// 1.0 is the neutral factor in a product, so a fresh or reset instance leaves any value
        /// multiplied by it unchanged.
        /// </summary>
        protected float m_Atk = 1.0f;
        protected float m_Def = 1.0f;
        protected float m_MAtk = 1.0f;
        protected float m_MDef = 1.0f;
        protected float m_Agi = 1.0f;
        protected float m_Luck = 1.0f;
        protected float m_Faith = 1.0f;
        protected float m_Care = 1.0f;
        protected float m_Sp_Atk = 1.0f;
        protected float m_Sp_MAtk = 1.0f;

        /// <summary>
        /// Calls reset, so a new instance and a reset one are in the same state.
        /// </summary>
        public cBoostParam()
        {
            reset();
        }

        public float Atk
        {
            get { return m_Atk; }
            set { m_Atk = value; }
        }

        public float Def
        {
            get { return m_Def; }
            set { m_Def = value; }
        }

        public float MAtk
        {
            get { return m_MAtk; }
            set { m_MAtk = value; }
        }

        public float MDef
        {
            get { return m_MDef; }
            set { m_MDef = value; }
        }

        public float Agi
        {
            get { return m_Agi; }
            set { m_Agi = value; }
        }

        public float Luck
        {
            get { return m_Luck; }
            set { m_Luck = value; }
        }

        public float Faith
        {
            get { return m_Faith; }
            set { m_Faith = value; }
        }

        public float Care
        {
            get { return m_Care; }
            set { m_Care = value; }
        }

        public float Sp_Atk
        {
            get { return m_Sp_Atk; }
            set { m_Sp_Atk = value; }
        }

        public float Sp_MAtk
        {
            get { return m_Sp_MAtk; }
            set { m_Sp_MAtk = value; }
        }

        /// <summary>
        /// Writes all ten fields. Any new multiplier field needs a line here as well as an
        /// initializer, or it will not return to 1.0 on reset.
        /// </summary>
        public void reset()
        {
            this.m_Atk = 1.0f;
            this.m_Def = 1.0f;
            this.m_MAtk = 1.0f;
            this.m_MDef = 1.0f;
            this.m_Agi = 1.0f;
            this.m_Luck = 1.0f;
            this.m_Faith = 1.0f;
            this.m_Care = 1.0f;
            this.m_Sp_Atk = 1.0f;
            this.m_Sp_MAtk = 1.0f;
        }
    }
}
