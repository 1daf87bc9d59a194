/*
 * Owns every quest row, keyed by ID and also kept in load order, together with each quest's
 * weekday mask, campaign link and demo list, and the uint quest flags that cQuestInfomation reads
 * and writes. The flags start empty and are filled by the updateQuestFlag overloads;
 * updateCampaign then forces the Unlock bit on or off for quests tied to a campaign. The sequence
 * members build an ordered list of scene names with a parallel list of demo ids, and
 * changeSequence moves one scene ahead per call. Scenario field data is loaded on request and held
 * until released.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Field;

namespace Samurai.App.Common
{
	/// <summary>
	/// クエストテーブル.
	/// Param/QuestTable: int N, N x { u16 ID, u8 DayOfWeek mask (bit n = System.DayOfWeek n, 0 = every day),
	/// u16 campaign index (cManagementData campaign, 0xFFFF = none), u8 demo count,
	/// demo count x { u16 Demo2D id (Demo2D/dmNNNN), u8 timing (0 = before the field, 1 = after the clear) },
	/// cQuestInfomation.load(id, reader) }; then int K, K x cKeyQuestData.
	/// The quest flags (uint per quest ID, bit n = eQuestClearFlag n) come from the server.
	/// </summary>
	public class cQuestTable
	{
		/// <summary>
		/// Campaign index meaning that the quest is tied to no campaign; updateCampaign skips such
		/// quests.
		/// </summary>
		public const int NoCampaign = 0xFFFF;

		private enum eTiming
		{
			Before = 0,
			After = 1,
		}

		private struct sDemo
		{
			public int ID;
			public eTiming Timing;
		}

		/// <summary>
		/// Rows are kept both in this map and in the list below; if an ID appears twice in the
		/// data, the map keeps the later row while the list holds both.
		/// </summary>
		private Dictionary<int, cQuestInfomation> m_Info = new Dictionary<int, cQuestInfomation>();
		private List<cQuestInfomation> m_InfoList = new List<cQuestInfomation>();
		private Dictionary<int, int> m_DayOfWeek = new Dictionary<int, int>();
		private Dictionary<int, int> m_Campaign = new Dictionary<int, int>();
		private Dictionary<int, sDemo[]> m_Demo = new Dictionary<int, sDemo[]>();
		/// <summary>
		/// Flags by quest ID; an ID never written reads as 0.
		/// </summary>
		private Dictionary<int, uint> m_QuestFlag = new Dictionary<int, uint>();
		/// <summary>
		/// Play counts by quest ID, filled only by setPlayCount.
		/// </summary>
		private Dictionary<int, int> m_PlayCount = new Dictionary<int, int>();
		private Dictionary<int, cKeyQuestData> m_KeyQuest = new Dictionary<int, cKeyQuestData>();
		private List<cFieldData> m_SenarioFieldDataList = null;

		// 話数 (シーンの並び)
		private List<string> m_Sequence = new List<string>();
		/// <summary>
		/// Parallel to m_Sequence: entry i is the demo id for scene i, and 0 means the scene takes
		/// no demo.
		/// </summary>
		private List<int> m_SequenceDemo = new List<int>();
		/// <summary>
		/// Index of the next scene that changeSequence will open.
		/// </summary>
		private int m_SequenceIndex = 0;
		private bool m_IgnoreSequence = false;

		public cQuestTable()
		{
		}

		public void load(cBinaryReader reader)
		{
			// Clearing leaves quest flags, play counts and the sequence untouched, so reloading
			// the master keeps the server state.
			m_Info.Clear();
			m_InfoList.Clear();
			m_DayOfWeek.Clear();
			m_Campaign.Clear();
			m_Demo.Clear();
			m_KeyQuest.Clear();

			int num = reader.getInt();
			for (int i = 0; i < num; i++)
			{
				int id = reader.getUShort();
				m_DayOfWeek[id] = reader.getByte();
				m_Campaign[id] = reader.getUShort();
				int demo_num = reader.getByte();
				sDemo[] demo = new sDemo[demo_num];
				for (int j = 0; j < demo_num; j++)
				{
					demo[j].ID = reader.getUShort();
					demo[j].Timing = (eTiming)reader.getByte();
				}
				m_Demo[id] = demo;

				cQuestInfomation info = new cQuestInfomation();
				// info.load consumes the rest of this row, so the next ID is read directly after
				// it.
				info.load(id, reader);
				m_Info[id] = info;
				m_InfoList.Add(info);
			}

			int key_num = reader.getInt();
			for (int i = 0; i < key_num; i++)
			{
				cKeyQuestData key = new cKeyQuestData();
				key.load(reader);
				// Keyed by Story, so a later key quest with the same story replaces an earlier
				// one.
				m_KeyQuest[key.Story] = key;
			}
		}

		/// <summary>
		/// クエスト情報. 無ければ null.
		/// </summary>
		public cQuestInfomation get(int id)
		{
			cQuestInfomation info;
			m_Info.TryGetValue(id, out info);
			return info;
		}

		/// <summary>
		/// 同じ章・部の１ステージ目.
		/// </summary>
		public cQuestInfomation getStage1(int id)
		{
			cQuestInfomation info = get(id);
			if (info == null) return null;
			foreach (cQuestInfomation q in m_InfoList)
			{
				// Returns the first match in load order, or null when the group has no stage 1.
				if (q.Genre == info.Genre && q.Story == info.Story && q.Part == info.Part && q.Stage == 1) return q;
			}
			return null;
		}

		public cQuestInfomation[] getWeekQuest()
		{
			return m_InfoList.FindAll(q => q.Genre == eQuestGenre.Week).ToArray();
		}

		/// <summary>
		/// キャラクエストの章ごとの先頭.
		/// </summary>
		public ArrayList listChara()
		{
			ArrayList list = new ArrayList();
			List<int> stories = new List<int>();
			foreach (cQuestInfomation q in m_InfoList)
			{
				// Only the first quest of each story, in load order, is listed.
				if (q.Genre != eQuestGenre.Chara || stories.Contains(q.Story)) continue;
				stories.Add(q.Story);
				list.Add(q);
			}
			return list;
		}

		public List<cQuestInfomation> listCharaAll()
		{
			return m_InfoList.FindAll(q => q.Genre == eQuestGenre.Chara);
		}

		//--------------------------------------------------------------------
		// クエストフラグ
		//--------------------------------------------------------------------
		public uint getQuestFlag(int id)
		{
			uint flag;
			m_QuestFlag.TryGetValue(id, out flag);
			return flag;
		}

		public void setQuestFlagDirect(int id, uint flag)
		{
			m_QuestFlag[id] = flag;
		}

		public void setQuestFlag(int id, eQuestClearFlag flag)
		{
			m_QuestFlag[id] = getQuestFlag(id) | (1u << (int)flag);
		}

		/// <summary>
		/// サーバーのフラグ一覧 (添字 = クエストID).
		/// </summary>
		public void updateQuestFlag(uint[] flag)
		{
			if (flag == null) return;
			for (int id = 0; id < flag.Length; id++)
			{
				// Array index n is taken as quest ID n; IDs beyond the array keep their flags.
				m_QuestFlag[id] = flag[id];
			}
		}

		/// <summary>
		/// サーバーのフラグ一覧 (start_id から end_id まで).
		/// </summary>
		public void updateQuestFlag(uint[] flag, int start_id, int end_id)
		{
			if (flag == null) return;
			// end_id is inclusive: with start_id 100, end_id 102 and five values, only IDs 100,
			// 101 and 102 are written.
			for (int i = 0; i < flag.Length && start_id + i <= end_id; i++)
			{
				m_QuestFlag[start_id + i] = flag[i];
			}
		}

		/// <summary>
		/// サーバーのフラグ一覧 (idlist の順).
		/// </summary>
		public void updateQuestFlag(uint[] flag, int[] idlist)
		{
			if (flag == null || idlist == null) return;
			// Pairs are taken up to the shorter of the two arrays.
			for (int i = 0; i < flag.Length && i < idlist.Length; i++)
			{
				m_QuestFlag[idlist[i]] = flag[i];
			}
		}

		public IEnumerator syncQuestFlag(eQuestGenre genre)
		{
			yield return cGameManager.StartCoroutine(cGameManager.GetInstance().ParamManager.GameServer.getQuestFlag());
			// Campaign state is applied after the server's flags, so the campaign decides the
			// Unlock bit for campaign quests.
			updateCampaign();
		}

		public int getPlayCount(int id)
		{
			int count;
			m_PlayCount.TryGetValue(id, out count);
			return count;
		}

		public void setPlayCount(int[] id, int[] count)
		{
			if (id == null || count == null) return;
			for (int i = 0; i < id.Length && i < count.Length; i++)
			{
				m_PlayCount[id[i]] = count[i];
			}
		}

		/// <summary>
		/// 難易度ごとの挑戦回数 (cPlayCountParam.PlayCount) の合計を持つ.
		/// </summary>
		public void setPlayCount(int[] id, Samurai.Network.cPlayCountParam[] count)
		{
			if (id == null || count == null) return;
			for (int i = 0; i < id.Length && i < count.Length; i++)
			{
				int sum = 0;
				if (count[i] != null)
				{
					// The counts of all difficulties are summed; a null entry is stored as 0.
					foreach (int c in count[i].PlayCount) sum += c;
				}
				m_PlayCount[id[i]] = sum;
			}
		}

		/// <summary>
		/// キャンペーン期間中のクエストを開け, 期間外のものを閉じる. id = 0 で全て.
		/// </summary>
		public void updateCampaign(int id = 0)
		{
			cManagementData management = cGameManager.GetInstance().ParamManager.ManagementData;
			foreach (KeyValuePair<int, int> pair in m_Campaign)
			{
				if (pair.Value == NoCampaign) continue;
				// id 0 selects every campaign quest; otherwise only the quest with that ID is
				// updated.
				if (id != 0 && pair.Key != id) continue;
				cCampaignData campaign = management.getCampaignData(pair.Value);
				uint unlock = 1u << (int)eQuestClearFlag.Unlock;
				// A quest whose campaign is in service gets Unlock set; one whose campaign is
				// missing or out of service has it cleared, even if the server had set it.
				if (campaign != null && campaign.InService)
				{
					m_QuestFlag[pair.Key] = getQuestFlag(pair.Key) | unlock;
				}
				else
				{
					m_QuestFlag[pair.Key] = getQuestFlag(pair.Key) & ~unlock;
				}
			}
		}

		public bool checkDayOfWeek(DayOfWeek day, int id)
		{
			int mask;
			// A missing or zero mask means every day. Otherwise bit n is System.DayOfWeek n: mask
			// 0x41 (bits 0 and 6) allows Sunday and Saturday.
			if (!m_DayOfWeek.TryGetValue(id, out mask) || mask == 0) return true;
			return (mask & (1 << (int)day)) != 0;
		}

		//--------------------------------------------------------------------
		// シナリオ
		//--------------------------------------------------------------------
		public int getPlayableScenarioQuestMax()
		{
			int max = 0;
			foreach (cQuestInfomation q in m_InfoList)
			{
				// Returns the highest Story among opened scenario quests, or 0 when none is open.
				if (q.Genre == eQuestGenre.Scenario && q.isOpened && q.Story > max) max = q.Story;
			}
			return max;
		}

		public eQuestDifficulty getPlayableScenarioQuestDifficulty(int story, int part)
		{
			eQuestDifficulty result = eQuestDifficulty.Normal;
			eQuestDifficulty[] list = { eQuestDifficulty.Normal, eQuestDifficulty.Hard, eQuestDifficulty.VeryHard };
			// The break leaves only the inner loop, so the result is the last difficulty in this
			// list for which some quest of the part is playable, ignoring entry limits; Normal if
			// none is.
			foreach (eQuestDifficulty d in list)
			{
				foreach (cQuestInfomation q in m_InfoList)
				{
					if (q.Genre == eQuestGenre.Scenario && q.Story == story && q.Part == part && q.isOpened && q.checkPlayable(d, false))
					{
						result = d;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// その章の全クエストの全ミッションを達成済みか.
		/// LoadSenariolFieldDataLists で読んだ場合はミッションの無い枠を除く.
		/// </summary>
		public bool checkScenarioMissionClear(int senario, eQuestDifficulty difficulty)
		{
			bool found = false;
			foreach (cQuestInfomation q in m_InfoList)
			{
				if (q.Genre != eQuestGenre.Scenario || q.Story != senario) continue;
				found = true;
				// Field data is used only after LoadSenariolFieldDataLists; without it every
				// mission slot is counted.
				cFieldData field = (m_SenarioFieldDataList != null) ? m_SenarioFieldDataList.Find(f => f.ID == q.ID) : null;
				for (int i = 0; i < cQuestData.MissionCount; i++)
				{
					// A mission slot whose term is None is skipped, so a quest with fewer missions
					// can still count as fully cleared.
					if (field != null && field.QuestData.getMissionParam((int)difficulty, i).Term == eMissionTerm.None) continue;
					if (!q.checkMissionClear(difficulty, i)) return false;
				}
			}
			// A story with no scenario quests gives false.
			return found;
		}

		public IEnumerator LoadSenariolFieldDataLists(int id)
		{
			// The old list is dropped first; if id is unknown the list then stays null.
			ReleaseSenarioFieldDataLists();
			cQuestInfomation info = get(id);
			if (info == null) yield break;
			m_SenarioFieldDataList = new List<cFieldData>();
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			foreach (cQuestInfomation q in m_InfoList)
			{
				if (q.Genre != info.Genre || q.Story != info.Story) continue;
				cFieldData field = new cFieldData();
				// Quests of the same genre and story are loaded one at a time, in load order, each
				// waiting for the previous.
				yield return cGameManager.StartCoroutine(pm.loadFieldData(field, q.ID));
				m_SenarioFieldDataList.Add(field);
			}
		}

		/// <summary>
		/// The field data that LoadSenariolFieldDataLists loaded (null before, and after release).
		/// </summary>
		public List<cFieldData> SenarioFieldDataList { get { return m_SenarioFieldDataList; } }

		public void ReleaseSenarioFieldDataLists()
		{
			m_SenarioFieldDataList = null;
		}

		public string getDifficultyText(eQuestDifficulty d)
		{
			// Difficulty 1 gives the text key "CommonQuestDifficulty01".
			return Text.Get(string.Format("CommonQuestDifficulty{0:00}", (int)d));
		}

		//--------------------------------------------------------------------
		// キークエスト
		//--------------------------------------------------------------------
		public cKeyQuestData getKeyQuestData(int story)
		{
			cKeyQuestData key;
			m_KeyQuest.TryGetValue(story, out key);
			return key;
		}

		public void openKeyQuestData(int story, string endtime)
		{
			cKeyQuestData key = getKeyQuestData(story);
			// A story without key quest data is ignored.
			if (key != null) key.setEndTime(endtime);
		}

		public void updateKeyQuestData(int[] story, string[] endtime)
		{
			if (story == null || endtime == null) return;
			for (int i = 0; i < story.Length && i < endtime.Length; i++)
			{
				openKeyQuestData(story[i], endtime[i]);
			}
		}

		//--------------------------------------------------------------------
		// 話数 (デモ → フィールド → デモ → リザルト の並び)
		//--------------------------------------------------------------------
		public int getDemoSequenceCount(int id)
		{
			sDemo[] demo;
			return m_Demo.TryGetValue(id, out demo) ? demo.Length : 0;
		}

		/// <summary>
		/// クエストの話数を設定. resume ならフィールドの次から.
		/// </summary>
		public void setSequence(int id, bool wave, bool resume)
		{
			clearSequence();
			addDemo(id, eTiming.Before);
			// Before-demos go ahead of the field and after-demos between the field and the result.
			// With one before-demo 12 and one after-demo 34 the list is demo 12, FieldMain, demo
			// 34, FieldResult.
			m_Sequence.Add(wave ? "FieldWaveMain" : "FieldMain");
			m_SequenceDemo.Add(0);
			// Set right after the field is added, so a resumed quest starts at the first
			// after-demo, or at FieldResult when there is none.
			if (resume) m_SequenceIndex = m_Sequence.Count;
			// 新しいクエストはまだ始まっていない: フィールドが開始通信をする
			else cGameManager.GetInstance().ParamManager.Player.GamePhase = ePlayerGamePhase.None;
			addDemo(id, eTiming.After);
			m_Sequence.Add("FieldResult");
			m_SequenceDemo.Add(0);
		}

		/// <summary>
		/// クエストのデモだけを話数に設定 (図鑑の再生用).
		/// </summary>
		public void setDemoSequence(int id)
		{
			clearSequence();
			addDemo(id, eTiming.Before);
			// Holds demo scenes only, so changeSequence returns false right after the last demo
			// instead of opening a field or result.
			addDemo(id, eTiming.After);
		}

		private void addDemo(int id, eTiming timing)
		{
			sDemo[] demo;
			if (!m_Demo.TryGetValue(id, out demo)) return;
			foreach (sDemo d in demo)
			{
				if (d.Timing != timing) continue;
				m_Sequence.Add("CommonDemo2DMain");
				m_SequenceDemo.Add(d.ID);
			}
		}

		/// <summary>
		/// 次の話へ. 遷移したら true, 話が無ければ false.
		/// </summary>
		public bool changeSequence(cSceneManager sm)
		{
			// While ignored, the index does not move, so the same scene is next once ignoring is
			// turned off.
			if (m_IgnoreSequence || m_SequenceIndex >= m_Sequence.Count) return false;
			string scene = m_Sequence[m_SequenceIndex];
			int demo = m_SequenceDemo[m_SequenceIndex];
			m_SequenceIndex++;
			// For demo 0 the scene manager's Argument is left as it was.
			if (demo != 0) sm.Argument = demo;
			sm.NextScene(scene);
			return true;
		}

		public void clearSequence()
		{
			m_Sequence.Clear();
			m_SequenceDemo.Clear();
			m_SequenceIndex = 0;
		}

		/// <summary>
		/// 話数を進めない (チュートリアル中のガチャなど).
		/// </summary>
		public void ignoreSequence(bool ignore = true)
		{
			m_IgnoreSequence = ignore;
		}

		/// <summary>
		/// クエストから戻るホームのシーン. top ならマイページ.
		/// </summary>
		public string getHomeScene(bool top)
		{
			return top ? "HomeMain" : "HomeQuestSelect";
		}

		/// <summary>
		/// 話数で使う素材の先行ダウンロード. デモの素材はデモのシーンが読み込む.
		/// </summary>
		public IEnumerator predownload()
		{
			yield break;
		}
	}
}
