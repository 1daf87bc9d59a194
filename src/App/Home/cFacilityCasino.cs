namespace Samurai.App.Home
{
    using Common;
    using Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Casino facility: a slot machine played for money that pays out a prize item, and drums that
    /// can be "boosted" up to a limit set by the facility level. The drum state resets daily.
    /// Facility block: amount table, 20 x (i32 play cost, u8 drum limit) by level, i32 drum-up cost,
    /// u8 reset hour.
    /// </summary>
    public class cFacilityCasino : cFacilityBase
    {
        private int[] m_Cost;
        private byte[] m_DrumLimit;
        private int m_DrumUpCost;
        private int m_ResetHour;
        private int m_Drum;
        private bool m_Result;
        private cItem m_Prize;
        private cTime m_ResetTime;

        public cFacilityCasino() : base(eFacility.Casino)
        {
            this.m_Cost = new int[LEVEL_MAX];
            this.m_DrumLimit = new byte[LEVEL_MAX];
            this.m_ResetTime = new cTime();
        }

        public override void load(cBinaryReader reader)
        {
            this.loadAmountTable(reader);
            for (int i = 0; i < LEVEL_MAX; i++)
            {
                this.m_Cost[i] = reader.getInt();
                this.m_DrumLimit[i] = reader.getByte();
            }
            this.m_DrumUpCost = reader.getInt();
            this.m_ResetHour = reader.getByte();
        }

        private int levelIndex
        {
            get { return Math.Max(0, Math.Min(LEVEL_MAX, base.Level) - 1); }
        }

        /// <summary>
        /// Reads the slot state from the server and sets the next daily reset time.
        /// </summary>
        public IEnumerator sync()
        {
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.syncCasinoSlotParam(this));
            this.m_Result = server.ResponseCode == eApiResponseCode.OK;
            if (this.m_Result && this.checkReset())
            {
                this.m_Drum = 0;
            }
            this.updateResetTime();
        }

        /// <summary>
        /// Plays the slot once. The server adds the prize to the item list; the prize is found as
        /// the item that was added or grew.
        /// </summary>
        public IEnumerator play()
        {
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            this.m_Prize = null;
            this.m_Result = false;
            if (this.checkReset() || pm.Player.Money < this.Cost)
            {
                yield break;
            }
            Dictionary<long, int> before = this.countItems(pm.Player);
            cGameServer server = pm.GameServer;
            yield return cGameManager.StartCoroutine(server.playCasinoSlot(this));
            this.m_Result = server.ResponseCode == eApiResponseCode.OK;
            if (!this.m_Result)
            {
                yield break;
            }
            cItemList list = pm.Player.ItemList;
            for (int i = 0; i < list.Count; i++)
            {
                cItem item = list.get(i);
                int count;
                before.TryGetValue(key(item), out count);
                if (item.Count > count)
                {
                    this.m_Prize = new cItem(item.Category, item.ID, item.Count - count);
                    break;
                }
            }
        }

        /// <summary>
        /// Raises the drum by one, up to DrumLimit. Fails (Result false) once the daily reset has
        /// passed or the player cannot pay.
        /// </summary>
        public IEnumerator executeDrumUp()
        {
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            this.m_Result = false;
            if (this.checkReset() || this.m_Drum >= this.DrumLimit || pm.Player.Money < this.m_DrumUpCost)
            {
                yield break;
            }
            cGameServer server = pm.GameServer;
            yield return cGameManager.StartCoroutine(server.upCasinoSlotDrum(this));
            this.m_Drum++;
            this.m_Result = true;
        }

        private static long key(cItem item)
        {
            return ((long)item.Category << 32) | item.ID;
        }

        private Dictionary<long, int> countItems(cPlayer player)
        {
            Dictionary<long, int> counts = new Dictionary<long, int>();
            cItemList list = player.ItemList;
            for (int i = 0; i < list.Count; i++)
            {
                cItem item = list.get(i);
                counts[key(item)] = item.Count;
            }
            return counts;
        }

        private bool checkReset()
        {
            cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
            return now.compare(this.m_ResetTime) <= 0 && this.m_ResetTime.Ticks != 0;
        }

        private void updateResetTime()
        {
            cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
            DateTime t = now.Time.Date.AddHours(this.m_ResetHour);
            if (t <= now.Time)
            {
                t = t.AddDays(1);
            }
            this.m_ResetTime = new cTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second);
        }

        /// <summary>Money for one play at the current level.</summary>
        public int Cost
        {
            get { return this.m_Cost[this.levelIndex]; }
        }

        /// <summary>Highest drum allowed at the current level.</summary>
        public int DrumLimit
        {
            get { return this.m_DrumLimit[this.levelIndex]; }
        }

        public int DrumUpCost
        {
            get { return this.m_DrumUpCost; }
        }

        /// <summary>Current drum (0 = not boosted).</summary>
        public int Drum
        {
            get { return this.m_Drum; }
        }

        /// <summary>Whether the last server step succeeded.</summary>
        public bool Result
        {
            get { return this.m_Result; }
        }

        /// <summary>The prize of the last play (null for none).</summary>
        public cItem getPrize()
        {
            return this.m_Prize;
        }

        /// <summary>Next daily reset time.</summary>
        public cTime getTime
        {
            get { return this.m_ResetTime; }
        }
    }
}
