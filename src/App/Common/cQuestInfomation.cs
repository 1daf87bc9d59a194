/*
 * Holds one quest's master row, read by load in stream order, and answers queries about its
 * difficulties, events, flags and entry counts. Clear, unlock and mission state is not stored
 * here: each flag query fetches the quest's uint from the quest table through Table and tests a
 * single bit, and writes go back through the table as well. The per-difficulty values live in a
 * three-entry array reached through index, which maps any difficulty outside 0..2 to entry 0.
 * Entry counts are kept only in memory, each XOR-encoded with the shared XorMask.
 */
using System;
using System.Collections.Generic;
using Samurai.App.Field;

namespace Samurai.App.Common
{
	/// <summary>
	/// クエスト情報 (クエストテーブルの一行).
	/// Param/QuestTable の各行で cQuestTable が load(id, reader) を呼ぶ. 並び:
	/// u16 eQuestGenre, u16 Story, u16 Part, u16 Stage, u16 flags (bit0 Continuous, bit1 Last,
	/// bit2 MultiDifficulty, bit3 RetryEnable, bit4 TermNoContinue, bit5 TermNoGuest, bit6 EntryDisabled,
	/// bit7 Campaign), u16 TermSamurai (eSamurai), u16 SkipTicket (eSkipTicket), u16 ItemDropProb,
	/// str Title, str PartTitle, str StoryTitle, str EntryText, str BossBGM, str SymbolBGM, str ZakoBGM,
	/// u8 n + n x str Loads,
	/// 3 difficulties x { u16 AP, u16 EntryLimit, s16 WaveBoss (-1 = none), u16 WaveEnemyCount, u8 WaveOnly,
	/// str PlayableText, u16 drop percent x 10 },
	/// u8 n + n x { u16 eQuestEventTerm, u16 eQuestEventType, u16 ID, s16 X, s16 Y },
	/// u8 n + n x { u16 eKunoichi, s16 life decrease adjustment }.
	/// クリア・ミッションのフラグはサーバーから来る cQuestTable のクエストフラグ (uint) に持つ:
	/// bit eQuestClearFlag (Unlock, Played), ClearLv1 + 難易度, MissionBit + 難易度 x 3 + ミッション番号.
	/// </summary>
	public class cQuestInfomation
	{
		public const int DifficultyNum = 3;
		public const int MissionNum = 3;
		/// <summary>
		/// Mission bits start at bit 8 of the quest flag, three bits per difficulty.
		/// </summary>
		private const int MissionBit = 8;

		/// <summary>
		/// 挑戦回数を XOR で持つためのマスク (cGameParamManager が起動時に決める).
		/// </summary>
		public static int XorMask;

		/// <summary>
		/// 難易度ごとのアイテムドロップ率.
		/// </summary>
		public class cDropItemPercent
		{
			/// <summary>
			/// A percentage, not a fraction: the stored value 125 becomes 12.5.
			/// </summary>
			public double Percentage;
		}

		private struct sDifficulty
		{
			public int AP;
			public int EntryLimit;
			/// <summary>
			/// -1 means the difficulty has no boss wave; the constructor sets this before any load.
			/// </summary>
			public int WaveBoss;
			public int WaveEnemyCount;
			public bool WaveOnly;
			public string PlayableText;
			public cDropItemPercent Drop;
		}

		private struct sEvent
		{
			public eQuestEventTerm Term;
			public eQuestEventType Type;
			public int ID;
			public int X;
			public int Y;
		}

		/// <summary>
		/// The values follow the bit order of the flags word in the record, so
		/// (eFlag)reader.getUShort() can be used without any conversion.
		/// </summary>
		[Flags]
		private enum eFlag
		{
			Continuous		= 1 << 0,
			Last			= 1 << 1,
			MultiDifficulty	= 1 << 2,
			RetryEnable		= 1 << 3,
			TermNoContinue	= 1 << 4,
			TermNoGuest		= 1 << 5,
			EntryDisabled	= 1 << 6,
			Campaign		= 1 << 7,
		}

		private int m_ID;
		private eQuestGenre m_Genre;
		private int m_Story;
		private int m_Part;
		private int m_Stage;
		private eFlag m_Flag;
		private eSamurai m_TermSamurai;
		private eSkipTicket m_SkipTicket;
		private int m_ItemDropProb;
		private string m_Title = string.Empty;
		private string m_PartTitle = string.Empty;
		private string m_StoryTitle = string.Empty;
		private string m_EntryText = string.Empty;
		private string m_BossBGMName = string.Empty;
		private string m_SymbolBGMName = string.Empty;
		private string m_ZakoBGMName = string.Empty;
		private string[] m_Loads = new string[0];
		private sDifficulty[] m_Difficulty = new sDifficulty[DifficultyNum];
		private sEvent[] m_Event = new sEvent[0];
		/// <summary>
		/// Each count is kept XOR-encoded with XorMask and is decoded only in getEntryCount.
		/// </summary>
		private int[] m_EntryCount = new int[DifficultyNum];
		/// <summary>
		/// Maps a kunoichi to the adjustment of the life decrease; kunoichi without an entry read
		/// as 0 in getReviseLife.
		/// </summary>
		private Dictionary<eKunoichi, int> m_ReviseLife = new Dictionary<eKunoichi, int>();
		private int m_Priority;

		public cQuestInfomation()
		{
			for (int i = 0; i < DifficultyNum; i++)
			{
				m_Difficulty[i].WaveBoss = -1;
				m_Difficulty[i].PlayableText = string.Empty;
				m_Difficulty[i].Drop = new cDropItemPercent();
				// Each count starts as 0 encoded with the XorMask current at construction, so the
				// mask must be set before any instance is built; a later change would make these
				// counts decode to something other than 0.
				m_EntryCount[i] = 0 ^ XorMask;
			}
		}

		/// <summary>
		/// Reads every field in the exact order of the record and must consume all of it, because
		/// cQuestTable reads the next row straight after this call returns.
		/// </summary>
		public void load(int id, cBinaryReader reader)
		{
			m_ID = id;
			m_Genre = (eQuestGenre)reader.getUShort();
			m_Story = reader.getUShort();
			m_Part = reader.getUShort();
			m_Stage = reader.getUShort();
			m_Flag = (eFlag)reader.getUShort();
			m_TermSamurai = (eSamurai)reader.getUShort();
			m_SkipTicket = (eSkipTicket)reader.getUShort();
			m_ItemDropProb = reader.getUShort();
			m_Title = reader.getString();
			m_PartTitle = reader.getString();
			m_StoryTitle = reader.getString();
			m_EntryText = reader.getString();
			m_BossBGMName = reader.getString();
			m_SymbolBGMName = reader.getString();
			m_ZakoBGMName = reader.getString();
			// The counts here and for events and life adjustments are single bytes, so each list
			// holds at most 255 entries.
			int loads = reader.getByte();
			m_Loads = new string[loads];
			for (int i = 0; i < loads; i++)
			{
				m_Loads[i] = reader.getString();
			}
			for (int i = 0; i < DifficultyNum; i++)
			{
				m_Difficulty[i].AP = reader.getUShort();
				m_Difficulty[i].EntryLimit = reader.getUShort();
				// Read signed so that -1 can mark a difficulty without a boss wave.
				m_Difficulty[i].WaveBoss = reader.getShort();
				m_Difficulty[i].WaveEnemyCount = reader.getUShort();
				m_Difficulty[i].WaveOnly = reader.getByte() != 0;
				m_Difficulty[i].PlayableText = reader.getString();
				// The stored value is tenths of a percent: 125 becomes 12.5.
				m_Difficulty[i].Drop.Percentage = reader.getUShort() / 10.0;
			}
			int events = reader.getByte();
			m_Event = new sEvent[events];
			for (int i = 0; i < events; i++)
			{
				m_Event[i].Term = (eQuestEventTerm)reader.getUShort();
				m_Event[i].Type = (eQuestEventType)reader.getUShort();
				m_Event[i].ID = reader.getUShort();
				m_Event[i].X = reader.getShort();
				m_Event[i].Y = reader.getShort();
			}
			// Cleared first so that reloading the row drops old entries; a kunoichi listed twice
			// keeps the later value.
			m_ReviseLife.Clear();
			int revise = reader.getByte();
			for (int i = 0; i < revise; i++)
			{
				eKunoichi kunoichi = (eKunoichi)reader.getUShort();
				m_ReviseLife[kunoichi] = reader.getShort();
			}
		}

		/// <summary>
		/// 連れているクノイチごとのライフ減少数の調整値.
		/// </summary>
		public int getReviseLife(eKunoichi kunoichi)
		{
			int revise;
			// TryGetValue leaves revise at 0 when the kunoichi has no entry, so no entry means no
			// adjustment.
			m_ReviseLife.TryGetValue(kunoichi, out revise);
			return revise;
		}

		//--------------------------------------------------------------------
		// フラグ
		//--------------------------------------------------------------------
		private cQuestTable Table
		{
			// Looked up through the game manager on every access, so the flags always come from
			// the table currently held there.
			get { return cGameManager.GetInstance().ParamManager.QuestTable; }
		}

		private static int index(eQuestDifficulty d)
		{
			int i = (int)d;
			// An out-of-range difficulty falls back to entry 0 rather than throwing, for both the
			// arrays and the bit calculations.
			return (i >= 0 && i < DifficultyNum) ? i : 0;
		}

		public bool checkQuestFlag(eQuestClearFlag flag)
		{
			// The enum value is the bit number in the quest's flag word; a quest with no stored
			// flags reads as 0, so every flag is off.
			return (Table.getQuestFlag(m_ID) & (1u << (int)flag)) != 0;
		}

		public void setQuestFlag(eQuestClearFlag flag)
		{
			Table.setQuestFlag(m_ID, flag);
		}

		/// <summary>
		/// 開放済み.
		/// </summary>
		public bool isOpened
		{
			get { return checkQuestFlag(eQuestClearFlag.Unlock); }
		}

		public bool checkQuestClear(eQuestDifficulty d = eQuestDifficulty.Normal)
		{
			// Clear bits are consecutive from ClearLv1, one per difficulty: difficulty index 2
			// tests bit ClearLv1 + 2.
			int bit = (int)eQuestClearFlag.ClearLv1 + index(d);
			return (Table.getQuestFlag(m_ID) & (1u << bit)) != 0;
		}

		/// <summary>
		/// 同じジャンル・章のクエストをすべて d でクリア済み.
		/// </summary>
		public bool checkQuestClearAll(eQuestDifficulty d)
		{
			if (m_Genre == eQuestGenre.Chara)
			{
				// For character quests, every character quest with the same Story, this one
				// included, must be cleared at d; any other genre checks only this quest.
				foreach (cQuestInfomation q in Table.listCharaAll())
				{
					if (q.Story == m_Story && !q.checkQuestClear(d)) return false;
				}
				return true;
			}
			return checkQuestClear(d);
		}

		/// <summary>
		/// 続きから遊べる (連続クエストで一度入った).
		/// </summary>
		public bool checkResumable(eQuestDifficulty d)
		{
			return checkQuestFlag(eQuestClearFlag.Played);
		}

		public bool checkMissionClear(eQuestDifficulty d, int mission)
		{
			// Difficulty index 1, mission 2 gives bit 8 + 1 x 3 + 2 = 13. mission is added as
			// given, so the bits stay distinct only for missions 0..2.
			int bit = MissionBit + index(d) * MissionNum + mission;
			return (Table.getQuestFlag(m_ID) & (1u << bit)) != 0;
		}

		public void setMissionClear(eQuestDifficulty d, int mission)
		{
			int bit = MissionBit + index(d) * MissionNum + mission;
			// The new bit is OR-ed into the stored word, so the other clear and mission bits are
			// kept.
			Table.setQuestFlagDirect(m_ID, Table.getQuestFlag(m_ID) | (1u << bit));
		}

		/// <summary>
		/// 遊べるか: 開放済み, 曜日が合う, 難易度が選べる. checkEntry なら挑戦回数の上限も見る.
		/// </summary>
		public bool checkPlayable(eQuestDifficulty d, bool checkEntry = true)
		{
			if (!isOpened) return false;
			// Any difficulty other than index 0 needs the MultiDifficulty flag.
			if (index(d) != 0 && !MultiDifficulty) return false;
			cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
			// The weekday comes from the game server's time, not from the device clock.
			if (!Table.checkDayOfWeek(now.DayOfWeek, m_ID)) return false;
			// An EntryLimit of 0 means no limit; with limit 3 and 3 entries made, the quest is no
			// longer playable at that difficulty.
			if (checkEntry && getEntryLimit(d) > 0 && getEntryCount(d) >= getEntryLimit(d)) return false;
			return true;
		}

		public string getPlayableText(eQuestDifficulty d)
		{
			return m_Difficulty[index(d)].PlayableText;
		}

		//--------------------------------------------------------------------
		// 挑戦回数
		//--------------------------------------------------------------------
		public int getAP(eQuestDifficulty d)
		{
			return m_Difficulty[index(d)].AP;
		}

		public int getEntryLimit(eQuestDifficulty d)
		{
			return m_Difficulty[index(d)].EntryLimit;
		}

		public int getEntryCount(eQuestDifficulty d)
		{
			return m_EntryCount[index(d)] ^ XorMask;
		}

		public void addEntryCount(eQuestDifficulty d)
		{
			// Decodes, adds one and re-encodes: with XorMask 5 the stored 5 decodes to 0 and
			// becomes (0 + 1) ^ 5 = 4.
			m_EntryCount[index(d)] = (getEntryCount(d) + 1) ^ XorMask;
		}

		/// <summary>
		/// 挑戦回数に上限がある.
		/// </summary>
		public bool checkEntryLimit()
		{
			for (int i = 0; i < DifficultyNum; i++)
			{
				// True when any of the three difficulties has a limit above 0.
				if (m_Difficulty[i].EntryLimit > 0) return true;
			}
			return false;
		}

		public string getEntryText()
		{
			return m_EntryText;
		}

		//--------------------------------------------------------------------
		// ウェーブ
		//--------------------------------------------------------------------
		public int getWaveBoss(eQuestDifficulty d)
		{
			return m_Difficulty[index(d)].WaveBoss;
		}

		public int getWaveEnemyCount(eQuestDifficulty d)
		{
			return m_Difficulty[index(d)].WaveEnemyCount;
		}

		public bool getWaveOnly(eQuestDifficulty d)
		{
			return m_Difficulty[index(d)].WaveOnly;
		}

		//--------------------------------------------------------------------
		// イベント
		//--------------------------------------------------------------------
		/// <summary>
		/// term に当たるイベント. position なら x, y (エンカウントは敵 ID) も合うものだけ. 無ければ null.
		/// </summary>
		public sQuestEvent[] checkEvent(eQuestEventTerm term, int x = 0, int y = 0, bool position = false)
		{
			List<sQuestEvent> list = new List<sQuestEvent>();
			foreach (sEvent e in m_Event)
			{
				if (e.Term != term) continue;
				// With position set, both X and Y must match as well as the term.
				if (position && (e.X != x || e.Y != y)) continue;
				sQuestEvent ev = new sQuestEvent();
				ev.Type = e.Type;
				ev.ID = (uint)e.ID;
				list.Add(ev);
			}
			// Returns null instead of an empty array when nothing matches, so callers must check
			// for null.
			return (list.Count > 0) ? list.ToArray() : null;
		}

		/// <summary>
		/// イベント演出を流す (まだクリアしていない).
		/// </summary>
		public bool isEventDemoExecutable
		{
			// With events present, this and isEventDemoOpen are opposites, split on the Normal
			// clear bit.
			get { return m_Event.Length > 0 && !checkQuestClear(eQuestDifficulty.Normal); }
		}

		/// <summary>
		/// 図鑑でイベント演出を見られる (クリア済み).
		/// </summary>
		public bool isEventDemoOpen
		{
			get { return m_Event.Length > 0 && checkQuestClear(eQuestDifficulty.Normal); }
		}

		//--------------------------------------------------------------------
		// プロパティ
		//--------------------------------------------------------------------
		public int ID { get { return m_ID; } }
		/// <summary>
		/// 表示順の優先度 (キャンペーンで書き換わる).
		/// </summary>
		public int Priority { get { return m_Priority; } set { m_Priority = value; } }
		public eQuestGenre Genre { get { return m_Genre; } }
		public int Story { get { return m_Story; } }
		public int Part { get { return m_Part; } }
		public int Stage { get { return m_Stage; } }
		public string Title { get { return m_Title; } }
		public string PartTitle { get { return m_PartTitle; } }
		public string StoryTitle { get { return m_StoryTitle; } }
		public bool Continuous { get { return (m_Flag & eFlag.Continuous) != 0; } }
		public bool isLast { get { return (m_Flag & eFlag.Last) != 0; } }
		public bool MultiDifficulty { get { return (m_Flag & eFlag.MultiDifficulty) != 0; } }
		public bool RetryEnable { get { return (m_Flag & eFlag.RetryEnable) != 0; } }
		public bool TermNoContinue { get { return (m_Flag & eFlag.TermNoContinue) != 0; } }
		public bool TermNoGuest { get { return (m_Flag & eFlag.TermNoGuest) != 0; } }
		public bool EntryDisabled { get { return (m_Flag & eFlag.EntryDisabled) != 0; } }
		public bool isCampaign { get { return (m_Flag & eFlag.Campaign) != 0; } }
		public eSamurai TermSamurai { get { return m_TermSamurai; } }
		public eSkipTicket SkipTicket { get { return m_SkipTicket; } }
		public int ItemDropProb { get { return m_ItemDropProb; } }
		public string BossBGMName { get { return m_BossBGMName; } }
		public string SymbolBGMName { get { return m_SymbolBGMName; } }
		public string ZakoBGMName { get { return m_ZakoBGMName; } }
		public string[] Loads { get { return m_Loads; } }
		/// <summary>
		/// Returns the shared object, so a change to Percentage through it changes the value stored
		/// in this row.
		/// </summary>
		public cDropItemPercent DropItemPercentNormal { get { return m_Difficulty[0].Drop; } }
		public cDropItemPercent DropItemPercentHard { get { return m_Difficulty[1].Drop; } }
		public cDropItemPercent DropItemPercentHard2 { get { return m_Difficulty[2].Drop; } }
		public cDropItemPercent DropItemPercentHard3 { get { return m_Difficulty[2].Drop; } }
		public cDropItemPercent DropItemPercentHard4 { get { return m_Difficulty[2].Drop; } }
		public cDropItemPercent DropItemPercentEasy { get { return m_Difficulty[0].Drop; } }
	}
}
