/*
 * Models the spa facility, which tracks which kunoichi are in which spa, along with each spa's
 * count, cost, stone cost, cure rate, capacity by facility level and two daily free-time windows.
 * load fills the tables. The occupancy list and counts are built lazily from the player's first
 * ten kunoichi slots on the first update or KunoichiList access. After that, enter and leave keep
 * them in step locally, but only when the server answers with code 0. The friend coroutines only
 * send server requests. CreateFriendKunoichiList then copies this object's friend lists to the
 * caller. load must come before the first list build, because load replaces each spa record with
 * Count reset to 0.
 */
namespace Samurai.App.Home
{
    using Common;
    using Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class cFacilitySpa : cFacilityBase
    {
        /// <summary>
        /// Indexed by facility level minus one and then by spa id. load never writes column 0, so
        /// it stays 0.
        /// </summary>
        private byte[,] m_Capacity;
        /// <summary>
        /// Four records indexed by the eSpa value. Count is kept on the client only, by createList,
        /// enter and leave.
        /// </summary>
        private sSpaData[] m_Data;
        private sSpaFreeTime[] m_FreeTime;
        /// <summary>
        /// Stays null until createList runs, which is what makes the build happen only once.
        /// </summary>
        private List<cKunoichi> m_List;
        /// <summary>
        /// Only enter writes this, and only for OK and SpaNoFreeTime; early exits and other codes
        /// leave the previous value.
        /// </summary>
        private eSpaEnterResponse m_EnterResponse;
        private string m_WashedFriendName;

        public const int FREETIME_KIND_NUM = 2;
        public const int SPA_TIME = 600;
        public List<uint> m_FriendKunoichiList;
        public List<uint> m_FriendList;

        public cFacilitySpa() : base(eFacility.Spa)
        {
            this.m_Data = new sSpaData[4];
            this.m_FreeTime = new sSpaFreeTime[2];
            this.m_FriendKunoichiList = new List<uint>();
            this.m_FriendList = new List<uint>();
        }

        /// <summary>
        /// Makes sure the list exists, then stops without a request if the kunoichi is already in a
        /// spa. A spa with a stone cost always forces a paid entry. A paid entry stops early if the
        /// player's money is below the spa's cost. On response code 0 the kunoichi is added to the
        /// list and the spa's count goes up by one.
        /// </summary>
        public IEnumerator enter(eSpa id, cKunoichi kunoichi, bool free)
        {
            cPlayer player;
            cGameServer server;
            this.update();
            if (kunoichi.Spa != eSpa.Non)
            {
                yield break;
            }
            if (this.getStoneCost(id) > 0)
            {
                free = false;
            }
            player = cGameManager.GetInstance().ParamManager.Player;
            if (!free && (player.Money < this.getCost(id)))
            {
                yield break;
            }
            server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.takeInSpa(this, kunoichi, id, free));
            if (server.ResponseCode == 0)
            {
                this.m_List.Add(kunoichi);
                this.m_Data[(int) id].Count++;
            }
            switch ((cApiSpaTakeInResponse.eCode)server.ResponseCode)
            {
                case cApiSpaTakeInResponse.eCode.OK:
                    this.m_EnterResponse = eSpaEnterResponse.Ok;
                    break;

                case cApiSpaTakeInResponse.eCode.SpaNoFreeTime:
                    this.m_EnterResponse = eSpaEnterResponse.NoFree;
                    break;
            }
        }

        /// <summary>
        /// Acts only on a kunoichi in a spa. The spa id is read before the request, and on code 0
        /// that spa's count is decremented, never below zero, and she is removed from the list.
        /// </summary>
        public IEnumerator leave(cKunoichi kunoichi, bool force)
        {
            this.update();
            if (kunoichi.Spa != eSpa.Non)
            {
                eSpa id = kunoichi.Spa;
                Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
                yield return cGameManager.StartCoroutine(server.takeOutSpa(this, kunoichi, force));
                if (server.ResponseCode == 0)
                {
                    if (this.m_Data[(int) id].Count > 0)
                    {
                        this.m_Data[(int) id].Count--;
                    }
                    this.m_List.Remove(kunoichi);
                }
            }
        }

        /// <summary>
        /// Appends to the caller's lists without clearing them, so calling it twice leaves
        /// duplicate entries.
        /// </summary>
        public IEnumerator CreateFriendKunoichiList(List<uint> friendList, List<uint> friendKunoichiList)
        {
            yield return cGameManager.StartCoroutine(CreateFriendKunoichi());
            friendList.AddRange(this.m_FriendList);
            friendKunoichiList.AddRange(this.m_FriendKunoichiList);
        }

        public IEnumerator CreateFriendKunoichi()
        {
            Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.SpaFriend(this));
        }

        public IEnumerator WashFriendKunoichi(uint friendId, uint kunoichiId, int level)
        {
            Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.SpaWash(this, friendId, kunoichiId, level));
        }

        /// <summary>
        /// False when the kunoichi is in no spa, or when the server time compared with her SpaTime
        /// gives a positive result; true otherwise.
        /// </summary>
        public bool check(cKunoichi kunoichi)
        {
            if (kunoichi.Spa == eSpa.Non)
            {
                return false;
            }
            cTime time = cGameManager.GetInstance().ParamManager.GameServer.Time;
            if (time.compare(kunoichi.SpaTime) > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the list only on the first call. It scans player slots 0 to 9, adding each
        /// kunoichi that has a spa and counting her under that spa.
        /// </summary>
        private void createList()
        {
            if (this.m_List == null)
            {
                cKunoichi kunoichi;
                cPlayer player = cGameManager.GetInstance().ParamManager.Player;
                this.m_List = new List<cKunoichi>();
                for (int i = 0; i < 10; i++)
                {
                    kunoichi = player.getKunoichi(i);
                    if ((kunoichi != null) && (kunoichi.Spa != eSpa.Non))
                    {
                        this.m_List.Add(kunoichi);
                        this.m_Data[(int) kunoichi.Spa].Count++;
                    }
                }
            }
        }

        public List<cKunoichi> KunoichiList
        {
            get
            {
                this.createList();
                return this.m_List;
            }
        }

        public void update()
        {
            this.createList();
        }

        /// <summary>
        /// Reads, in order: the base amount table, 20 levels of three capacity bytes for spas 1 to
        /// 3, then four spa records (ushort cost, byte stone cost, byte cure rate), then two
        /// free-time windows of four bytes each.
        /// </summary>
        public override void load(cBinaryReader reader)
        {
            this.loadAmountTable(reader);
            this.m_Capacity = new byte[20, 4];
            for (int i = 0; i < 20; i++)
            {
                this.m_Capacity[i, 1] = reader.getByte();
                this.m_Capacity[i, 2] = reader.getByte();
                this.m_Capacity[i, 3] = reader.getByte();
            }
            for (int j = 0; j < 4; j++)
            {
                this.m_Data[j] = new sSpaData();
                this.m_Data[j].Cost = reader.getUShort();
                this.m_Data[j].StoneCost = reader.getByte();
                this.m_Data[j].CureRate = reader.getByte();
            }
            for (int k = 0; k < 2; k++)
            {
                this.m_FreeTime[k].StartHour = reader.getByte();
                this.m_FreeTime[k].StartMinute = reader.getByte();
                this.m_FreeTime[k].SpanHour = reader.getByte();
                this.m_FreeTime[k].SpanMinute = reader.getByte();
            }
        }

        public bool CheckCampaign()
        {
            cCampaignData data = cGameManager.GetInstance().ParamManager.ManagementData.getOpenCampaignData(eCampaignType.No020);
            return (data != null);
        }

        /// <summary>
        /// Only No1 to No3 have names; any other id gives an empty string.
        /// </summary>
        public static string getName(eSpa id)
        {
            switch (id)
            {
                case eSpa.No1:
                    return Text.Get("HomeSpaNo1Name");

                case eSpa.No2:
                    return Text.Get("HomeSpaNo2Name");

                case eSpa.No3:
                    return Text.Get("HomeSpaNo3Name");
            }
            return string.Empty;
        }

        /// <summary>
        /// Takes the date of now, shifted by dayofs days, at the window's start time. The end adds
        /// the span, so it can fall on the next day: a start of 23:00 with a span of 2 hours ends
        /// at 01:00.
        /// </summary>
        private DateTime getFreeTime(DateTime now, bool start, int index, int dayofs = 0)
        {
            DateTime time;
            if (dayofs != 0)
            {
                time = now + new TimeSpan(dayofs, 0, 0, 0);
            }
            else
            {
                time = now;
            }
            DateTime time2 = new DateTime(time.Year, time.Month, time.Day, this.m_FreeTime[index].StartHour, this.m_FreeTime[index].StartMinute, 0);
            if (!start)
            {
                TimeSpan span = new TimeSpan(0, this.m_FreeTime[index].SpanHour, this.m_FreeTime[index].SpanMinute, 0);
                time2 += span;
            }
            return time2;
        }

        /// <summary>
        /// サーバー時刻が無料時間内なら true で、start/end はその時間帯.
        /// 外なら false で、start/end は次の無料時間帯.
        /// </summary>
        public bool CheckFreeTime(out DateTime start, out DateTime end)
        {
            cTime time = cGameManager.GetInstance().ParamManager.GameServer.Time;
            time.update();
            DateTime now = time.Time;
            // If no window contains now and none starts later within the three days checked, both
            // stay at MaxValue.
            start = DateTime.MaxValue;
            end = DateTime.MaxValue;
            // 日をまたぐ時間帯があるので前日から翌日まで見る
            for (int day = -1; day <= 1; day++)
            {
                for (int i = 0; i < FREETIME_KIND_NUM; i++)
                {
                    DateTime s = this.getFreeTime(now, true, i, day);
                    DateTime e = this.getFreeTime(now, false, i, day);
                    // The window is half-open, so exactly at its end time now counts as outside.
                    if (s <= now && now < e)
                    {
                        start = s;
                        end = e;
                        return true;
                    }
                    if (now < s && s < start)
                    {
                        start = s;
                        end = e;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 直前のサーバー通信の結果.
        /// </summary>
        public eApiResponseCode ServerResponse
        {
            get
            {
                return cGameManager.GetInstance().ParamManager.GameServer.ResponseCode;
            }
        }

        /// <summary>
        /// Level 1 maps to row 0, so the facility level must be between 1 and 20.
        /// </summary>
        public int getCapacity(eSpa id)
        {
            return (int) this.m_Capacity[base.Level - 1, (int) id];
        }

        public int getCost(eSpa id)
        {
            return this.m_Data[(int) id].Cost;
        }

        public int getCount(eSpa id)
        {
            return this.m_Data[(int) id].Count;
        }

        public int getCureRate(eSpa id)
        {
            return this.m_Data[(int) id].CureRate;
        }

        public int getStoneCost(eSpa id)
        {
            return this.m_Data[(int) id].StoneCost;
        }

        public sSpaFreeTime[] FreeTime
        {
            get
            {
                return this.m_FreeTime;
            }
        }

        public eSpaEnterResponse EnterResponseCode
        {
            get
            {
                return this.m_EnterResponse;
            }
        }

        public string WashedFriend
        {
            get
            {
                return this.m_WashedFriendName;
            }
            set
            {
                this.m_WashedFriendName = value;
            }
        }

        public enum eSpaEnterResponse
        {
            Ok,
            Full,
            Already,
            NoMoney,
            Error,

            NoFree
        }

        public struct sSpaData
        {
            public int Cost;
            public int Count;
            public int StoneCost;
            public int CureRate;
        }

        public struct sSpaFreeTime
        {
            public int StartHour;
            public int StartMinute;
            public int SpanHour;
            public int SpanMinute;
        }
    }
}
