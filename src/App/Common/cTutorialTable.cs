/*
 * Holds the tutorial table that load reads and the player's tutorial progress. First-tutorial data
 * is looked up by eFirstTutorial value, part-tutorial data by ePartTutorial value, and battle
 * entries are matched by quest and wave. The first-tutorial stage and finish time live in memory,
 * and the stage is fetched from and saved to the game server by the coroutines. Part-tutorial
 * flags and the download state live in PlayerPrefs, which the static clear wipes. Until load has
 * run, the lists are empty and every lookup gives null or None.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// チュートリアルテーブルと進行状況.
	/// Param/Tutorial: u16 eSamurai (samurai granted by the first tutorial),
	/// int N, N x cTutorialData (first tutorials, eFirstTutorial order),
	/// int M, M x cTutorialData (part tutorials, ePartTutorial order),
	/// int K, K x { u16 quest ID, u8 wave count (0 = any), u16 eFirstTutorial } (tutorials shown in battle).
	/// The first-tutorial progress comes from the server; the part-tutorial flags and the data
	/// download state are kept in PlayerPrefs.
	/// </summary>
	public class cTutorialTable
	{
		/// <summary>
		/// 初回チュートリアルの進行.
		/// </summary>
		public enum eFirstProcess
		{
			/// <summary>
			/// The properties below compare these values with &lt; and &gt;=, so the stages must
			/// stay in progress order with None first and Finish last; Quest1 to Home count as
			/// playing.
			/// </summary>
			None = 0,
			Quest1,
			Gacha,
			Home,
			Finish,
		}

		/// <summary>
		/// データダウンロードの状態.
		/// </summary>
		public enum eDataDownload
		{
			None = 0,
			TutorialEnd,
		}

		public const string DataDownloadSceneName = "TitleDataDownloadMain";

		private const string PartFlagKey = "TUTORIAL_PART_FLAG";
		private const string DataDownloadKey = "TUTORIAL_DATA_DOWNLOAD";

		private struct sBattleTutorial
		{
			public int QuestID;
			public int WaveCount;
			public eFirstTutorial Tutorial;
		}

		private eSamurai m_FirstTutorialSamurai;
		private List<cTutorialData> m_FirstData = new List<cTutorialData>();
		private List<cTutorialData> m_PartData = new List<cTutorialData>();
		private List<sBattleTutorial> m_BattleTutorial = new List<sBattleTutorial>();
		private eFirstProcess m_FirstProcess = eFirstProcess.None;
		private cTime m_FinishTime = null;

		public cTutorialTable()
		{
		}

		public eFirstProcess FirstProcess
		{
			get { return m_FirstProcess; }
			set { m_FirstProcess = value; }
		}

		public cTime FinishTime
		{
			get { return m_FinishTime; }
			set { m_FinishTime = value; }
		}

		public bool IsFinishFirstTutorial
		{
			get { return m_FirstProcess >= eFirstProcess.Finish; }
		}

		public bool IsPlayingFirstTutorial
		{
			get { return m_FirstProcess > eFirstProcess.None && m_FirstProcess < eFirstProcess.Finish; }
		}

		public eDataDownload DataDownload
		{
			get { return (eDataDownload)PlayerPrefs.GetInt(DataDownloadKey, (int)eDataDownload.None); }
			set { PlayerPrefs.SetInt(DataDownloadKey, (int)value); }
		}

		/// <summary>
		/// The lists are cleared first so a second load replaces the data instead of appending to
		/// it. Reads must follow the record layout exactly, because the reader has no markers
		/// between sections.
		/// </summary>
		public void load(cBinaryReader reader)
		{
			m_FirstData.Clear();
			m_PartData.Clear();
			m_BattleTutorial.Clear();

			m_FirstTutorialSamurai = (eSamurai)reader.getUShort();
			int num = reader.getInt();
			for (int i = 0; i < num; i++)
			{
				cTutorialData data = new cTutorialData(true);
				data.load(i, reader);
				m_FirstData.Add(data);
			}
			num = reader.getInt();
			for (int i = 0; i < num; i++)
			{
				cTutorialData data = new cTutorialData(false);
				data.load(i, reader);
				m_PartData.Add(data);
			}
			num = reader.getInt();
			for (int i = 0; i < num; i++)
			{
				sBattleTutorial battle;
				battle.QuestID = reader.getUShort();
				// A wave count of 0 means the entry applies to every battle of the quest, as
				// checkFirstTutorlaOfBattle shows.
				battle.WaveCount = reader.getByte();
				battle.Tutorial = (eFirstTutorial)reader.getUShort();
				m_BattleTutorial.Add(battle);
			}
		}

		public cTutorialData getFirstTutorialData(eFirstTutorial id)
		{
			int index = (int)id;
			// Out-of-range ids, negative ones included, give null instead of throwing; with 5
			// records, id 5 returns null.
			return (0 <= index && index < m_FirstData.Count) ? m_FirstData[index] : null;
		}

		public cTutorialData getPartTutorialData(ePartTutorial id)
		{
			int index = (int)id;
			return (0 <= index && index < m_PartData.Count) ? m_PartData[index] : null;
		}

		/// <summary>
		/// サーバーから進行状況を取得.
		/// </summary>
		public IEnumerator initFirstProcess()
		{
			yield return cGameManager.StartCoroutine(cGameManager.GetInstance().ParamManager.GameServer.getTutorialProcess());
		}

		/// <summary>
		/// 進行状況をサーバーに保存.
		/// </summary>
		public IEnumerator updateFirstProcess()
		{
			yield return cGameManager.StartCoroutine(cGameManager.GetInstance().ParamManager.GameServer.setTutorialProcess());
		}

		/// <summary>
		/// 初回チュートリアルを終わったことにする.
		/// </summary>
		public void finishFirstTutorialForce()
		{
			m_FirstProcess = eFirstProcess.Finish;
		}

		/// <summary>
		/// 初回チュートリアルで得た侍のシリアル. 持っていなければ 0.
		/// </summary>
		public uint getFirstTutorialSamurai()
		{
			cSamurai samurai = cGameManager.GetInstance().ParamManager.Player.findSamurai(m_FirstTutorialSamurai);
			// Gives 0 when the player does not own the samurai that the table names.
			return (samurai != null) ? samurai.Serial : 0;
		}

		/// <summary>
		/// 初回チュートリアル中にその戦闘で見せるチュートリアル. 無ければ None.
		/// </summary>
		public eFirstTutorial checkFirstTutorlaOfBattle(int questID, bool isWave, int waveCount)
		{
			// Entries are only consulted while the first tutorial is in progress, and the first
			// match in file order wins.
			if (!IsPlayingFirstTutorial) return eFirstTutorial.None;
			foreach (sBattleTutorial battle in m_BattleTutorial)
			{
				if (battle.QuestID != questID) continue;
				// For example, an entry with WaveCount 3 matches only when isWave is true and
				// waveCount is 3, while WaveCount 0 matches any battle of that quest.
				if (battle.WaveCount != 0 && (!isWave || battle.WaveCount != waveCount)) continue;
				return battle.Tutorial;
			}
			return eFirstTutorial.None;
		}

		public bool getPartTutorialFlag(ePartTutorial id)
		{
			int flag = PlayerPrefs.GetInt(PartFlagKey, 0);
			// Each ePartTutorial value owns one bit of a single int, so id 2 tests mask 4. C#
			// masks the shift count to five bits, which means only ids 0 to 31 get bits of their
			// own.
			return (flag & (1 << (int)id)) != 0;
		}

		public void setPartTutorialFlag(ePartTutorial id)
		{
			int flag = PlayerPrefs.GetInt(PartFlagKey, 0);
			// Setting a flag that is already set changes nothing, and flags are never cleared
			// here; only clear removes them.
			PlayerPrefs.SetInt(PartFlagKey, flag | (1 << (int)id));
		}

		/// <summary>
		/// 初心者か (初回チュートリアルを終えてから days 日以内).
		/// </summary>
		public bool checkNovice(cTime now, int days)
		{
			// A player with no finish time has not completed the first tutorial and counts as a
			// novice.
			if (m_FinishTime == null) return true;
			// For example, with days 7, a finish 6.5 days ago gives TotalDays 6.5 < 7, so the
			// player is a novice; exactly 7 days is not.
			return now.diff(m_FinishTime).TotalDays < days;
		}

		/// <summary>
		/// 端末に残したチュートリアルの状態を消す.
		/// </summary>
		public static void clear()
		{
			// Static because it touches only PlayerPrefs; the in-memory stage and finish time stay
			// as they are.
			PlayerPrefs.DeleteKey(PartFlagKey);
			PlayerPrefs.DeleteKey(DataDownloadKey);
		}
	}
}
