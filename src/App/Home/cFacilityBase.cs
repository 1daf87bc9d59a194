namespace Samurai.App.Home
{
    using Common;
    using Network;
    using System.Collections;

    /// <summary>
    /// Base of the town facilities: the facility's ID, its level and the money invested so far,
    /// the level at which it opens, and the investment table read from the Facility master data.
    /// </summary>
    public abstract class cFacilityBase
    {
        public const int LEVEL_MAX = 20;

        private eFacility m_ID;
        private int m_Level;
        private int m_Amount;
        private int m_OpenLevel;
        private int[] m_AmountTable;

        public cFacilityBase(eFacility id)
        {
            this.m_ID = id;
            this.m_Level = 1;
            this.m_AmountTable = new int[0];
        }

        /// <summary>
        /// Reads the facility's own block of the Facility table.
        /// </summary>
        public abstract void load(cBinaryReader reader);

        /// <summary>
        /// Investment table at the head of each block: int n, then n ints, the money to invest at
        /// level 1, 2, ... to reach the next level.
        /// </summary>
        protected void loadAmountTable(cBinaryReader reader)
        {
            int n = reader.getInt();
            this.m_AmountTable = new int[n];
            for (int i = 0; i < n; i++)
            {
                this.m_AmountTable[i] = reader.getInt();
            }
        }

        /// <summary>
        /// Money still needed to reach the next level (0 at the highest level).
        /// </summary>
        public int getNextLevelAmount()
        {
            if (this.IsLevelMax)
            {
                return 0;
            }
            int rest = this.m_AmountTable[this.m_Level - 1] - this.m_Amount;
            return (rest > 0) ? rest : 0;
        }

        /// <summary>
        /// Invests money through the server; the level is raised by checkInvesting on success.
        /// </summary>
        public IEnumerator invest(int money)
        {
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.investFacility(this, money));
        }

        /// <summary>
        /// Adds the invested money and raises the level while the table's amount is reached.
        /// </summary>
        public void checkInvesting(int money)
        {
            this.m_Amount += money;
            while (!this.IsLevelMax && (this.m_Amount >= this.m_AmountTable[this.m_Level - 1]))
            {
                this.m_Amount -= this.m_AmountTable[this.m_Level - 1];
                this.m_Level++;
            }
        }

        public eFacility ID
        {
            get { return this.m_ID; }
        }

        public int Level
        {
            get { return this.m_Level; }
            set { this.m_Level = value; }
        }

        public int Amount
        {
            get { return this.m_Amount; }
            set { this.m_Amount = value; }
        }

        public int OpenLevel
        {
            get { return this.m_OpenLevel; }
            set { this.m_OpenLevel = value; }
        }

        /// <summary>
        /// True at the highest level or where the table has no amount for the next level.
        /// </summary>
        public bool IsLevelMax
        {
            get { return (this.m_Level >= LEVEL_MAX) || (this.m_Level - 1 >= this.m_AmountTable.Length); }
        }
    }
}
