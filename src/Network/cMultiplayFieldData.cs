/*
 * Stores the state of a multiplayer quest in progress: the connection details, the continue count,
 * the items used, the battle rewards, and kill counts for each enemy. Used items are merged by
 * category and ID, while rewards get one entry per call. A saved copy is accepted only if its
 * version string appears in VersionList, and versionUpdate stamps the current version.
 * getResultRequest builds the result request from the continue count.
 */
using System;
using System.Collections.Generic;

using Samurai.App;
using Samurai.App.Common;

namespace Samurai.Network
{
	/// <summary>
	/// マルチプレイクエスト中のデータ. 中断復帰のため cDataCache に保存される.
	/// </summary>
	[Serializable]
	public class cMultiplayFieldData
	{
		static readonly string[] VersionList = new [] { "1.0.0" };
		/// <summary>
		/// The current version is the first entry in the list.
		/// </summary>
		static readonly string currentVersion = VersionList[0]; // 現在作成可能バージョン

		private string version = currentVersion; // 保存されるデータのバージョン

		public int ID;						// マルチプレイクエストID
		public string host;					// ゲートウェイ
		public int port;
		public long room;
		public string token;
		public int[] commands;
		public string MultiplayPlayerData;	// MultiBegin の応答 (JSON)
		public string PlayerId;
		public bool addressOverride;
		public int hp;						// くノ一の体力

		private int m_ContinueCount = 0;
		private List<cItemParam> m_UsedItem = new List<cItemParam>();
		private List<cItemParam> m_BattleReward = new List<cItemParam>();
		private Dictionary<eEnemy, int> m_QuestResult = new Dictionary<eEnemy, int>();
		[NonSerialized]
		private List<Battle.BattleRpc.MultiplayBattleRewardList> m_BattleResult = new List<Battle.BattleRpc.MultiplayBattleRewardList>();

		public cMultiplayFieldData()
		{
		}

		/// <summary>
		/// マルチプレイクエストのデータ.
		/// </summary>
		public cMultiplayQuestData Data
		{
			get { return cGameManager.GetInstance().ParamManager.getMultiplayQuestData(ID); }
		}

		public int ContinueCount
		{
			get { return m_ContinueCount; }
		}

		/// <summary>
		/// このクエストで使ったアイテム (中断復帰で再度消費する).
		/// </summary>
		public List<cItemParam> UsedItem
		{
			get { return m_UsedItem; }
		}

		public List<cItemParam> BattleReward
		{
			get { return m_BattleReward; }
		}

		public void AddContinue()
		{
			m_ContinueCount++;
		}

		public void AddUsedItem(eItemCategory category, uint id)
		{
			// Repeated uses of the same category and ID raise the Count of one existing entry
			// instead of adding new entries.
			cItemParam item = m_UsedItem.Find(x => x.Category == (int)category && x.ID == id);
			if (item == null)
			{
				item = new cItemParam();
				item.Category = (int)category;
				item.ID = id;
				m_UsedItem.Add(item);
			}
			item.Count++;
		}

		public void AddBattleReward(eItemCategory category, uint id)
		{
			// Each reward becomes its own entry with Count 1, with no merging.
			cItemParam item = new cItemParam();
			item.Category = (int)category;
			item.ID = id;
			item.Count = 1;
			m_BattleReward.Add(item);
		}

		public void AddBattleResult(Battle.BattleRpc.MultiplayBattleRewardList reward)
		{
			if (m_BattleResult == null) m_BattleResult = new List<Battle.BattleRpc.MultiplayBattleRewardList>();
			m_BattleResult.Add(reward);
		}

		/// <summary>
		/// 討伐数 (討伐目標のクエスト用).
		/// </summary>
		public Dictionary<eEnemy, int> getQuestResult()
		{
			return m_QuestResult;
		}

		/// <summary>
		/// 討伐数を加える.
		/// </summary>
		public void AddQuestResult(eEnemy enemy, int count)
		{
			int now;
			// TryGetValue leaves now at 0 for an enemy not seen before. For example, adding 2 and
			// then 3 gives a total of 5.
			m_QuestResult.TryGetValue(enemy, out now);
			m_QuestResult[enemy] = now + count;
		}

		/// <summary>
		/// リザルト送信のリクエスト.
		/// </summary>
		public cApiMultiResultRequest getResultRequest(bool success)
		{
			cApiMultiResultRequest api = new cApiMultiResultRequest();
			// Only the continue count is copied into the request.
			api.Continue = m_ContinueCount;
			return api;
		}

		public void versionUpdate()
		{
			version = currentVersion;
		}

		public bool IsVersionValid()
		{
			// The version is compared exactly, so data saved under a string not in VersionList is
			// rejected.
			foreach (string ver in VersionList)
			{
				if (ver == version) return true;
			}
			return false;
		}
	}
}
