namespace Samurai.App.Home
{
    using Common;
    using Network;
    using System;
    using System.Collections;

    /// <summary>
    /// Pharmacy facility: makes carried (mobile) items from materials for money. The number of
    /// items that can be made per day is limited by the facility level.
    /// Facility block: amount table, 20 x u8 make limit by level, u16 n and n x i32 cost indexed
    /// by eMobileItem.
    /// </summary>
    public class cFacilityPharmacy : cFacilityBase
    {
        private byte[] m_MakeMax;
        private int[] m_Cost;
        private int m_MakeCount;

        public cFacilityPharmacy() : base(eFacility.Pharmacy)
        {
            this.m_MakeMax = new byte[LEVEL_MAX];
            this.m_Cost = new int[0];
        }

        public override void load(cBinaryReader reader)
        {
            this.loadAmountTable(reader);
            for (int i = 0; i < LEVEL_MAX; i++)
            {
                this.m_MakeMax[i] = reader.getByte();
            }
            int n = reader.getUShort();
            this.m_Cost = new int[n];
            for (int i = 0; i < n; i++)
            {
                this.m_Cost[i] = reader.getInt();
            }
        }

        /// <summary>Money to make one id.</summary>
        public int getCost(eMobileItem id)
        {
            int i = (int)id;
            return (i >= 0 && i < this.m_Cost.Length) ? this.m_Cost[i] : 0;
        }

        /// <summary>Reads today's make count from the server.</summary>
        public IEnumerator sync()
        {
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.getMobileItemCreateCount(this));
        }

        /// <summary>
        /// Makes one id when the day's limit, the money and the materials allow it.
        /// </summary>
        public IEnumerator create(eMobileItem id)
        {
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            if (!this.checkCreate(id))
            {
                yield break;
            }
            yield return cGameManager.StartCoroutine(pm.GameServer.createMobileItem(this, id));
        }

        /// <summary>Whether id can be made now.</summary>
        public bool checkCreate(eMobileItem id)
        {
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            if (this.m_MakeCount >= this.MakeMax)
            {
                return false;
            }
            if (pm.Player.Money < this.getCost(id))
            {
                return false;
            }
            cMobileItemData data = pm.getMobileItemData(id);
            return data != null && data.Materials.check();
        }

        public void addMakeCount()
        {
            this.m_MakeCount++;
        }

        /// <summary>Items made today.</summary>
        public int MakeCount
        {
            get { return this.m_MakeCount; }
            set { this.m_MakeCount = value; }
        }

        /// <summary>Items that can be made per day at the current level.</summary>
        public int MakeMax
        {
            get { return this.m_MakeMax[Math.Max(0, Math.Min(LEVEL_MAX, base.Level) - 1)]; }
        }
    }
}
