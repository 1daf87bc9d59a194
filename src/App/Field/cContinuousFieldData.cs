/*
 * Keeps the walked-cell map of each stage in a continuous quest, keyed by stage number, along with
 * a resume flag for one quest and difficulty. Save stores a stage's map when the player leaves it,
 * and Load writes it back on return. The whole object is kept in a cDataCache under
 * PlayerPrefsKey.
 */
using System;
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// 連続クエスト (階段で次のステージへ進むクエスト) の各ステージの状態.
	/// ステージを離れるときに踏破マップを保存し, 戻ってきたときに戻す. cDataCache に保存される.
	/// </summary>
	[Serializable]
	public class cContinuousFieldData
	{
		public const string PlayerPrefsKey = "ContinuousFieldData";

		private Dictionary<int, uint[]> m_Map = new Dictionary<int, uint[]>();	// ステージ → 踏破マップ
		private int m_ResumeQuestID = 0;
		private eQuestDifficulty m_ResumeDifficulty;
		private bool m_Resume = false;

		public cContinuousFieldData()
		{
		}

		public bool IsResume { get { return m_Resume; } }
		public int ResumeQuestID { get { return m_ResumeQuestID; } }
		public eQuestDifficulty ResumeDifficulty { get { return m_ResumeDifficulty; } }

		/// <summary>
		/// そのステージを一度でも離れたか (開始イベントは一度だけ).
		/// </summary>
		public bool checkInitialized(int stage)
		{
			// True only after Save has run for the stage. That is how a stage's opening event is
			// limited to the first visit.
			return m_Map.ContainsKey(stage);
		}

		/// <summary>
		/// 離れるステージの状態を保存.
		/// </summary>
		public void Save(int stage, cFieldData data)
		{
			// Replaces any map saved earlier for this stage.
			m_Map[stage] = data.GetMap();
		}

		/// <summary>
		/// 保存していたステージの状態を読み込んだフィールドに戻す.
		/// </summary>
		public void Load(int stage, cFieldData data)
		{
			uint[] map;
			// A stage with no saved map keeps the field data as it was loaded.
			if (m_Map.TryGetValue(stage, out map))
			{
				data.WriteMap(map);
			}
		}

		public void setResumeFlag(int questID, eQuestDifficulty difficulty)
		{
			m_ResumeQuestID = questID;
			m_ResumeDifficulty = difficulty;
			// Once set, the flag stays on for this object, because nothing here clears it.
			m_Resume = true;
		}

		public void SaveLocalStrage()
		{
			cDataCache saveCache = new cDataCache(PlayerPrefsKey);
			saveCache.Serialize(this);
		}

		public static cContinuousFieldData LoadLocalStrage()
		{
			cDataCache loadCache = new cDataCache(PlayerPrefsKey);
			return loadCache.Deserialize<cContinuousFieldData>();
		}

		public static void DeleteLocalStrage()
		{
			cDataCache deleteCache = new cDataCache(PlayerPrefsKey);
			deleteCache.Delete();
		}
	}
}
