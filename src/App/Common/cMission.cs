/*
 * Holds mission master rows read from a binary table and joins them by ID with the server's active
 * mission entries. Most queries look up the joined entry through FindActiveMission. When the ID is
 * not active, or SetActiveMission has not run, they return a neutral default such as false, 0, an
 * empty string, None or null. Load must run before SetActiveMission, because AddActiveMissionData
 * does nothing without master rows. Clear results arrive through UpdateClearMission, which can add
 * a missing entry and posts a notice. The achievement methods scan the whole master table and
 * reserve an achievement for each matching row that has a platform achievement ID.
 */
namespace Samurai.App.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class cMission
    {
        /// <summary>
        /// Master rows in file order, filled by Load.
        /// </summary>
        private sMissionData[] m_Data;

        /// <summary>
        /// Pairs a master row with the server parameters for the same ID.
        /// </summary>
        class cActiveMission
        {
            public sMissionData masterData;
            public Samurai.Network.cMissionParam missionData;
        }
        /// <summary>
        /// Null until SetActiveMission runs; AddActiveMissionData keeps at most one entry per ID.
        /// </summary>
        private List<cActiveMission> m_ActiveMissionData; //～日間だけで有効なやつ再取得

        private uint m_ReviewNo;
        /// <summary>
        /// Starts at -1, which never equals a server hour, so the first hourly call always fetches.
        /// </summary>
        private int lastUpdateHour = -1;

        private struct sMissionData
        {
            public uint ID;
            public eMissionType Type;
            public int Param1;
            public int Param2;
            public int Param3;
            public int Param4;
            public int Num;
            public eItemCategory ItemCategory;
            public uint ItemID;
            public int ItemCount;
            public string AchievementID;
            public eMissionCategory MissionCategory;
            public bool Opened;
            public string Scene;
            public string ExternalMissionURL;
        }
        
        public void Load(cBinaryReader reader)
        {
            // The record count comes first, then fields in a fixed order that must match the file
            // layout.
            int len = reader.getInt();

            m_Data = new sMissionData[len];

            for (int i = 0; i < len; i++)
            {
				// Each numeric field is read as an unsigned 16-bit value, so IDs and counts lie
				// between 0 and 65535.
				m_Data[i].ID = reader.getUShort();
				m_Data[i].MissionCategory = (eMissionCategory)reader.getUShort();
				m_Data[i].Type = (eMissionType)reader.getUShort();
				m_Data[i].Param1 = reader.getUShort();
				m_Data[i].Param2 = reader.getUShort();
				m_Data[i].Param3 = reader.getUShort();
				m_Data[i].Param4 = reader.getUShort();
				m_Data[i].Num = reader.getUShort();
				m_Data[i].ItemCategory = (eItemCategory)reader.getUShort();
				m_Data[i].ItemID = reader.getUShort();
				m_Data[i].ItemCount = reader.getUShort();

                m_Data[i].AchievementID = null;
                // Every record carries two achievement strings. iOS keeps the first and Android
                // the second, while other platforms keep neither and leave null. Both strings are
                // always read so that the stream stays aligned.
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
                {
                    m_Data[i].AchievementID = reader.getString();
                    reader.getString();
                }
                else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
                {
                    reader.getString();
                    m_Data[i].AchievementID = reader.getString();
                }
                else
                {
                    reader.getString();
                    reader.getString();
                }
				// Any nonzero value means opened.
				m_Data[i].Opened = reader.getUShort() == 0 ? false : true;
				m_Data[i].Scene = reader.getString();
				m_Data[i].ExternalMissionURL = reader.getString();
				// The name string is read only to advance the stream; GetTitle builds titles from
				// the text table instead.
				reader.getString();	//!< ミッション名
			}

            // A single review number follows all the records.
            m_ReviewNo = reader.getUShort();
        }

        public void SetActiveMission(Samurai.Network.cMissionParam[] activeEventMission)
        {
            // Replaces any previous list, so entries added earlier by UpdateClearMission are
            // dropped.
            m_ActiveMissionData = new List<cActiveMission>();
            for (int i = 0; i < activeEventMission.Length; i++)
            {
                var activeMission = activeEventMission[i];
                AddActiveMissionData(activeMission);
            }
        }

        private void AddActiveMissionData(Samurai.Network.cMissionParam activeMission)
        {
            if (m_Data == null || m_ActiveMissionData == null)
                return;

            // Server IDs with no master row are skipped. The Any check keeps one entry per ID even
            // if master rows repeat an ID.
            foreach (var _masterData in m_Data)
            {
                if (_masterData.ID != activeMission.ID)
                    continue;
                if (m_ActiveMissionData.Any(x => x.missionData.ID == activeMission.ID))
                    continue;
                var item = new cActiveMission();
                item.masterData = _masterData;
                item.missionData = activeMission;
                m_ActiveMissionData.Add(item);
            }
        }

        public bool UpdateClearMission(Samurai.Network.cMissionParam clearMission)
        {
            // A mission that is not yet active is added from the clear data. The method returns
            // false only when no master row has that ID.
            var find = FindActiveMission(clearMission.ID);
            if (find == null)
            {
                AddActiveMissionData(clearMission);
                find = FindActiveMission(clearMission.ID);
                if (find == null)
                {
                    return false;
                }
            }
            // Notice succeeds whenever the entry exists, so the stored server data is replaced by
            // the clear data here.
            var noticed = Notice(clearMission.ID);
            if (noticed)
            {
                find.missionData = clearMission;
            }
            return noticed;
        }

        public IEnumerator HourlyUpdateMissionList()
        {
            // Compares only the hour of the server time. A call within the same hour as the last
            // recorded one returns without fetching.
            bool canUpdate = (lastUpdateHour != cGameManager.GetInstance().ParamManager.GameServer.Time.Hour);
            if (!canUpdate)
                yield break;
            // The hour is recorded before the request starts, so a second call in the same hour
            // returns at once, even while the first is running.
            lastUpdateHour = cGameManager.GetInstance().ParamManager.GameServer.Time.Hour;
            var server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.GetMissionList());
            yield break;
        }

        private bool Notice(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return false;
            }
            // The notice carries an empty reward message and the mission title.
            var rewardMessage = string.Empty;
            var title = GetTitle(id);
            cGameManager.GetInstance().Notice.Add(rewardMessage, title, true);
            return true;
        }

        /// <summary>
        /// Filters by the server entry's category, compared as an int with the enum value.
        /// </summary>
        public int[] GetIdList(eMissionCategory category)
        {
            return m_ActiveMissionData
                .Where(x => x.missionData.Category == (int)category)
                .Select(x => { return (int)x.missionData.ID; })
                .ToArray();
        }

        /// <summary>
        /// Sorting on Clear descending puts cleared missions first. OrderByDescending is stable, so
        /// list order is kept within each group.
        /// </summary>
        public uint[] GetClearOrderIDList(eMissionCategory category)
        {
            return m_ActiveMissionData
                .Where(x => x.missionData.Category == (int)category)
                .OrderByDescending(x => x.missionData.Clear)
                .Select(x => { return x.missionData.ID; })
                .ToArray();
        }

        public bool GetAcquisition(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return false;
            }
            return find.missionData.Acquisition;
        }

        /// <summary>
        /// Counts missions in the category that are opened in master data and whose reward is not
        /// yet acquired. GetCount computes the same value.
        /// </summary>
        public int GetCanChallangeCount(eMissionCategory category)
        {
            return m_ActiveMissionData
                .Where(x => x.missionData.Category == (int)category)
                .Where(x => CheckOpened(x.missionData.ID))
                .Count();
        }

        /// <summary>
        /// Counts cleared missions whose reward has not been claimed.
        /// </summary>
        public int GetCanAcquisitionCount(eMissionCategory category)
        {
            return m_ActiveMissionData
                .Where(x => x.missionData.Category == (int)category)
                .Where(x => x.missionData.Clear && !x.missionData.Acquisition)
                .Count();
        }

        public void AcceptanceMissionUpdate(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
                return;
            // Marks the reward as claimed locally; CheckOpened then returns false for this ID.
            find.missionData.Acquisition = true;
        }

        public cItem Reward(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return null;
            }
            
            // Builds the reward from the master row only and leaves the acquisition flag
            // unchanged.
            return new cItem
            (
                 find.masterData.ItemCategory,
                 find.masterData.ItemID,
                 find.masterData.ItemCount);
        }

        public bool CheckOpened(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return false;
            }
            // Open means opened in master data and the reward not yet acquired.
            return (!find.missionData.Acquisition && find.masterData.Opened);
        }

        public string GetAchievementID(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return string.Empty;
            }
            return find.masterData.AchievementID;
        }

        public eMissionType GetMissionType(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return eMissionType.None;
            }
            return find.masterData.Type;
        }

        public eMissionCategory GetMissionCategory(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return eMissionCategory.None;
            }
            return find.masterData.MissionCategory;
        }

        public int GetCount(eMissionCategory category)
        {
            return m_ActiveMissionData
                .Where(x => x.missionData.Category == (int)category)
                .Where(x => CheckOpened(x.missionData.ID))
                .Count();
        }

        public string GetScene(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return string.Empty;
            }
            return find.masterData.Scene;
        }

        public string GetURL(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return string.Empty;
            }
            return find.masterData.ExternalMissionURL;
        }

        public float GetProgress(uint id, out int current, out int max)
        {
            var find = FindActiveMission(id);
            current = max = 0;
            if (find == null)
            {
                return 0.0f;
            }
            current = find.missionData.Count;
            // A negative Num becomes 1. A Num of 0 gives 0.0. For example, Count 3 and Num 10 give
            // 0.3. The ratio is not clamped, so Count 12 with Num 10 gives 1.2.
            max = (find.masterData.Num >= 0) ? find.masterData.Num : 1;
            return (max <= 0) ? 0.0f : (float)current / (float)max;
        }

        public int GetNum(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return 0;
            }
            return find.masterData.Num;
        }

        public bool GetComplete(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return false;
            }
            return find.missionData.Clear;
        }

        public string GetTitle(uint id)
        {
            var find = FindActiveMission(id);
            if (find == null)
            {
                return string.Empty;
            }
            // The ID is padded to three digits, so 7 gives the key "MissionName007", and Num fills
            // the text's first placeholder.
            string textKey = string.Format("{0:000}", (int)id);
            return string.Format(Text.Get("MissionName"+textKey), find.masterData.Num);
        }

        public bool CanChallenge(uint id)
        {
            if (!CheckOpened(id))
            {
                return false;
            }
            var find = FindActiveMission(id);
            if (find == null)
            {
                return false;
            }
            // An opened mission can be challenged when it has a scene or an external URL.
            return !(string.IsNullOrEmpty(find.masterData.Scene) &&
                     string.IsNullOrEmpty(find.masterData.ExternalMissionURL));
        }

        public Func<uint, IEnumerator> getOnChallenge(uint id)
        {
            if (!CheckOpened(id))
            {
                return noop;
            }
            var find = FindActiveMission(id);
            if (find == null)
            {
                return noop;
            }
            // Only ExternalMission gets a real handler; every other type gets noop.
            switch(find.masterData.Type)
            {
            case eMissionType.ExternalMission:
                return SendExternalMission;
            }
            return noop;
        }

        private IEnumerator noop(uint id)
        {
            yield break;
        }

        public IEnumerator SendExternalMission(uint id)
        {
            // Since the active list holds one entry per ID, the result has at most one element,
            // and only when that mission is an opened ExternalMission.
            var reviewMissionList = m_ActiveMissionData.Where(x => x.masterData.Type == eMissionType.ExternalMission);
            uint[] openExternalMission = reviewMissionList
                .Where(x => (x.missionData.ID == id) && CheckOpened(id))
                .Select(x => x.missionData.ID)
                .ToArray();
            if(openExternalMission.Length == 0)
            {
                Debug.LogError("[SendUnOpenExternalMission] ID:" + id);
                yield break;
            }

            // The clear report is sent and awaited before the URL is opened.
            yield return cGameManager.StartCoroutine(cGameManager.GetInstance().ParamManager.GameServer.SendClearMission(openExternalMission));

            string url = GetURL(id);
            if (!string.IsNullOrEmpty(url))
            {
                UnityEngine.Application.OpenURL(url);
            }

            // 通知が来ているならここで処理する
            var gameMng = cGameManager.GetInstance();
            // Any notices pending after the report and the URL step are executed before the
            // coroutine ends.
            if (gameMng.Notice.Check())
            {
                yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
            }
        }

        private cActiveMission FindActiveMission(uint id)
        {
            if (m_ActiveMissionData == null)
            {
                Debug.LogWarning("mission not initialized");
                return null;
            }

            // Returns the first match; AddActiveMissionData keeps IDs unique.
            var mission = m_ActiveMissionData.FirstOrDefault(x => x.missionData.ID == id);
            
            return mission;
        }

        public void SendAchivement(eMissionType type)
        {
            // Scans the full master table, not the active list, and reserves a count of 1 for each
            // matching row.
            var list = m_Data.Where(x => x.Type == type);
            foreach (var item in list)
            {
                if (string.IsNullOrEmpty(item.AchievementID))
                    continue;
                cMbGameCenter.reserveAchivementGameMission(item.ID, 1);
            }
        }

        public void SendShopBuyAchivement(eFacility facilityID)
        {
            var list = m_Data.Where(x => x.Type == eMissionType.FacilityShopBuy);
            foreach (var item in list)
            {
                if (string.IsNullOrEmpty(item.AchievementID))
                    continue;
                // For this type, Param1 holds the facility ID.
                if (item.Param1 != (int)facilityID)
                    continue;
                cMbGameCenter.reserveAchivementGameMission(item.ID, 1);
            }
        }

        public void SendQuestClearAchivement(int id, eQuestDifficulty difficulty)
        {
            var paramManager = cGameManager.GetInstance().ParamManager;
            var sendInfo = paramManager.QuestTable.get(id);

            var list = m_Data.Where(x => x.Type == eMissionType.QuestClear);
            foreach (var item in list)
            {
                if (string.IsNullOrEmpty(item.AchievementID))
                    continue;
                // For quest clears, Param1 is the quest ID and Param4 the difficulty.
                if (item.Param1 != id)
                    continue;
                if (item.Param4 != (int)difficulty)
                    continue;
                cMbGameCenter.reserveAchivementGameMission(item.ID, 1);
            }

            // Scenario quests then check whether every mission of the story is cleared at this
            // difficulty.
            if (sendInfo.Genre == eQuestGenre.Scenario)
            {
                CheckSenarioAllMissionClear(sendInfo.Story, difficulty);
            }
        }

        private void CheckSenarioAllMissionClear(int senario, eQuestDifficulty difficulty)
        {
            var paramManager = cGameManager.GetInstance().ParamManager;

            var missionAllClearList = m_Data.Where(x => x.Type == eMissionType.QuestMissionAllClear);
            foreach (var item in missionAllClearList)
            {
                if(string.IsNullOrEmpty(item.AchievementID))
                    continue;
                // Param1 is the scenario and Param2 the difficulty; the quest table is queried
                // once for each matching row.
                if(item.Param1 != senario)
                    continue;
                if(item.Param2 != (int)difficulty)
                    continue;

                bool checkedMissionAllClear = paramManager.QuestTable.checkScenarioMissionClear(senario, difficulty);
                if (checkedMissionAllClear)
                {
                    cMbGameCenter.reserveAchivementGameMission(item.ID, 1);
                }
            }
        }

        /// <summary>
        /// The value read at the end of Load.
        /// </summary>
        public uint ReviewNo
        {
            get
            {
                return m_ReviewNo;
            }
        }
    }
}
