/*
 * Decides which samurai skills and leader skills fire at a given battle timing, records them in
 * one shared list, and later applies their effects to samurai or enemies. The timing entry points
 * walk the player's deck and offer each eligible samurai's skills to the activation checks. A
 * skill passes only if its timing matches, its use limit is not reached, a random roll succeeds
 * and all of its condition terms hold. Any chained skills are then registered too. Entries are
 * boxed sActivatedSkill structs in m_ActivatedSkill, so every change is written back by index.
 * Callers register skills through calcActivate*, claim them through getActivate* (which sets
 * Activated and counts Use), and apply them through calcAdd*; ResetSamuraiSkillUseCount clears the
 * samurai-skill counts.
 */
namespace Samurai.App.Battle
{
	using UnityEngine;
	using Samurai.App.Common;
	using System.Collections.Generic;
	using System.Collections;
	using Samurai.App.Field;
	using Debug = Samurai.Debug;

	/// <summary>
	/// バトル計算サムライスキル.
	/// </summary>
	public class cBattleCalcSamuraiSkill
	{
		/// <summary>
		///  発動したスキル情報.
		/// </summary>
		public struct sActivatedSkill
		{
			/// <summary>
			/// サムライスキルデータ.
			/// </summary>
			public cSamuraiSkill SamuraiSkill;
			/// <summary>
			/// リーダースキルデータ.
			/// </summary>
			public cLeaderSkill LeaderSkill;
			/// <summary>
			///  発動サムライ.
			/// </summary>
			public cSamurai Samurai;
			/// <summary>
			///  発動回数.
			/// </summary>
			public int Use;
			/// <summary>
			/// 発動済みフラグ.
			/// </summary>
			public bool Activated;
			/// <summary>
			/// エフェクトキー.
			/// </summary>
			public int EffectKey;

			/// <summary>
			///  コンストラクタ.
			/// </summary>
			/// <param name="skill">情報</param>
			/// <param name="samurai">パーソン</param>
			public sActivatedSkill(cSamuraiSkill skill, cSamurai samurai, int key)
			{
				// A new cSamuraiSkill is built from the argument rather than the caller's object
				// being stored. LeaderSkill stays null, and that is how checkSameLeaderSkill,
				// getActivateLeaderSkill and the other readers tell a samurai-skill entry from a
				// leader-skill entry.
				SamuraiSkill = new cSamuraiSkill(skill);
				LeaderSkill = null;
				Samurai = samurai;
				// Use starts at zero and grows only when getActivateSamuraiSkill or
				// getActivateLeaderSkill claims the entry. With any positive Count, a freshly
				// registered skill therefore passes checkSkillUseNumOver at least once.
				Use = 0;
				Activated = false;
				// calcActivateSamuraiSkill passes the same key for every skill it registers from
				// one chain.
				EffectKey = key;
			}

			/// <summary>
			///  コンストラクタ.
			/// </summary>
			/// <param name="skill">リーダースキル情報.</param>
			/// <param name="samurai">パーソン</param>
			public sActivatedSkill(cLeaderSkill skill, cSamurai samurai)
			{
				// Leader-skill entries carry no effect key. EffectKey is left at 0 and
				// SamuraiSkill at null.
				SamuraiSkill = null;
				LeaderSkill = new cLeaderSkill(skill);
				Samurai = samurai;
				Use = 0;
				Activated = false;
				EffectKey = 0;
			}

			/// <summary>
			///  コピーコンストラクタ.
			/// </summary>
			/// <param name="skill">スキル情報.</param>
			public sActivatedSkill(sActivatedSkill skill)
			{
				// Each skill object that is present is rebuilt through its own copy constructor,
				// so the new struct does not hold the source's skill objects.
				if (skill.SamuraiSkill != null)
				{
					SamuraiSkill = new cSamuraiSkill(skill.SamuraiSkill);
				}
				else
				{
					SamuraiSkill = null;
				}
				if (skill.LeaderSkill != null)
				{
					LeaderSkill = new cLeaderSkill(skill.LeaderSkill);
				}
				else
				{
					LeaderSkill = null;
				}
				// Both branches amount to a plain assignment, so the samurai is shared by
				// reference rather than rebuilt.
				if (skill.Samurai != null)
				{
					Samurai = skill.Samurai;
				}
				else
				{
					Samurai = null;
				}
				Use = skill.Use;
				Activated = skill.Activated;
				EffectKey = skill.EffectKey;
			}

			/// <summary>
			/// リーダースキルの比較.
			/// </summary>
			/// <returns>結果</returns>
			/// <param name="id">リーダースキルID.</param>
			/// <param name="samurai">サムライ.</param>
			public bool checkSameLeaderSkill(eLeaderSkill id, cSamurai samurai)
			{
				// Matches only leader-skill entries that have the same LeaderSkillID and the same
				// samurai, compared with !=. The same skill owned by two samurai therefore gives
				// two separate entries.
				if (LeaderSkill == null)
				{
					return false;
				}
				if (LeaderSkill.Data.LeaderSkillID != id)
				{
					return false;
				}
				if (Samurai != samurai)
				{
					return false;
				}
				return true;
			}
			/// <summary>
			/// サムライスキルの比較.
			/// </summary>
			/// <returns>結果</returns>
			/// <param name="id">サムライスキルID.</param>
			/// <param name="samurai">サムライ.</param>
			public bool checkSameSamuraiSkill(eSamuraiSkill id, cSamurai samurai)
			{
				// Same rule as checkSameLeaderSkill, but for samurai-skill entries and
				// SamuraiSkillID. A leader-skill entry or a default struct never matches.
				if (SamuraiSkill == null)
				{
					return false;
				}
				if (SamuraiSkill.Data.SamuraiSkillID != id)
				{
					return false;
				}
				if (Samurai != samurai)
				{
					return false;
				}
				return true;
			}

			/// <summary>
			///  リーダースキル発動タイミングの取得.
			/// </summary>
			/// <returns>タイミング.</returns>
			public eSkillTiming getLeaderSkillTiming()
			{
				// Samurai-skill entries and default structs report None here, so
				// getActivateLeaderSkill compares a real timing only for leader entries.
				if (LeaderSkill != null && LeaderSkill.Data != null)
				{
					return LeaderSkill.Data.Timing;
				}
				return eSkillTiming.None;
			}

			/// <summary>
			///  サムライスキル発動タイミングの取得.
			/// </summary>
			/// <returns>タイミング.</returns>
			public eSkillTiming getSamuraiSkillTiming()
			{
				// Leader-skill entries and default structs report None, so only samurai-skill
				// entries can match a timing in getActivateSamuraiSkill.
				if (SamuraiSkill != null && SamuraiSkill.Data != null)
				{
					return SamuraiSkill.Data.Timing;
				}
				return eSkillTiming.None;
			}

			/// <summary>
			/// スキルの発動回数を超えているか.
			/// </summary>
			/// <returns>結果</returns>
			public bool checkSkillUseNumOver()
			{
				// -1 marks "no skill data". When both skills were set, the samurai skill's Count
				// would win because it is read last.
				int count = -1;
				if (LeaderSkill != null && LeaderSkill.Data != null)
				{
					count = LeaderSkill.Data.Count;
				}
				if (SamuraiSkill != null && SamuraiSkill.Data != null)
				{
					count = SamuraiSkill.Data.Count;
				}
				// A Count of 0 means no limit: the entry may fire again however large Use has
				// grown.
				if (count == 0)
				{
					return true;
				}
				// A positive Count allows firing while Use is below it. For example, Count 2
				// passes at Use 0 and Use 1 and fails at Use 2. The name notwithstanding, true
				// means "may still fire".
				if (count > 0 && count > Use)
				{
					return true;
				}
				// Reached when Count is positive and used up, or when there is no skill data (-1).
				// The activation checks then refuse the skill.
				return false;
			}

			/// <summary>
			/// 発動済みフラグの設定.
			/// </summary>
			/// <param name="flag">フラグ</param>
			public void setActivatedFlag(bool flag)
			{
				// The struct lives boxed in an ArrayList, so calling this on an unboxed copy
				// changes only that copy. Callers must assign the copy back by index, as
				// setActivatedSkill does.
				Activated = flag;
			}
		}

		/// <summary>
		///  メインシーン.
		/// </summary>
		private cSceneControllerBattleMain m_BattleMain;
		/// <summary>
		///  戦闘計算.
		/// </summary>
		private cBattleCalc m_BattleCalc;
		/// <summary>
		///  パラメータ.
		/// </summary>
		private cGameParamManager m_GameParamManager;
		/// <summary>
		///  プレイヤー.
		/// </summary>
		private cPlayer m_Player;
		/// <summary>
		///  発動したスキルデータリスト.
		/// </summary>
		private System.Collections.ArrayList m_ActivatedSkill = new ArrayList();

		/// <summary>
		///  コンストラクタ.
		/// </summary>
		/// <param name="parent">親シーン.</param>
		public cBattleCalcSamuraiSkill(cSceneControllerBattleMain parent)
		{
			m_BattleMain		= parent;
			// BattleCalc is read from the parent once here, so the parent must already hold its
			// cBattleCalc when this object is built.
			m_BattleCalc		= m_BattleMain.BattleCalc;
			// The parameter manager and player are taken from the global game manager once. The
			// deck itself is read through m_Player.Deck on every check, so deck changes made later
			// are seen.
			m_GameParamManager	= cGameManager.GetInstance().ParamManager;
			m_Player			= m_GameParamManager.Player;
			m_ActivatedSkill	= new ArrayList();
		}

		/// <summary>
		///  発動したスキル情報リストの取得.
		/// </summary>
		/// <returns>情報.</returns>
		public System.Collections.ArrayList ActivatedSkill
		{
			get
			{
				// Returns the live list, not a copy. Entries are boxed sActivatedSkill values, so
				// a change made through this property must be written back by index to take
				// effect.
				return m_ActivatedSkill;
			}
		}

		/// <summary>
		/// パーティーのサムライスキルの発動チェック [戦闘開始時].
		/// </summary>
		/// <returns>結果</returns>
		public bool calcActivateSkillStartBattle()
		{
			// The wrappers without a samurai argument use the calcActivateSkillForAll overload
			// without an actor: four slots from getSamuraiOnReserve, with terms judged for each
			// samurai itself.
			return calcActivateSkillForAll(eSkillTiming.StartBattle);
		}

		/// <summary>
		/// パーティーのサムライスキルの発動チェック [戦闘終了時].
		/// </summary>
		/// <returns>結果</returns>
		public bool calcActivateSkillEndBattle()
		{
			return calcActivateSkillForAll(eSkillTiming.EndBattle);
		}

		/// <summary>
		/// パーティーのサムライスキルの発動チェック [アクション開始時].
		/// </summary>
		/// <returns>結果</returns>
		public bool calcActivateSkillStartAction()
		{
			return calcActivateSkillForAll(eSkillTiming.StartAction);
		}

		/// <summary>
		/// パーティーのサムライスキルの発動チェック [アクション後].
		/// </summary>
		/// <returns>結果</returns>
		public bool calcActivateSkillEndAction(cSamurai samurai)
		{
			// This wrapper passes an actor, so it uses the actor overload. That overload reads
			// five slots through getSamurai, filters non-actors down to support-active skills, and
			// judges samurai-skill terms for the actor.
			return calcActivateSkillForAll(eSkillTiming.EndAction, samurai);
		}

		/// <summary>
		/// パーティーのサムライスキルの発動チェック [ターン開始時].
		/// </summary>
		/// <returns>結果</returns>
		public bool calcActivateSkillStartTurn()
		{
			return calcActivateSkillForAll(eSkillTiming.StartTurn);
		}

		/// <summary>
		/// パーティーのサムライスキルの発動チェック [勝利演出表示直前].
		/// </summary>
		/// <returns>結果</returns>
		public bool calcActivateSkillBattleResult()
		{
			return calcActivateSkillForAll(eSkillTiming.BattleResult);
		}

		/// <summary>
		/// パーティーのサムライスキルの発動チェック [ステータス変化].
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		public bool calcActivateSkillCheckStatus(cSamurai samurai)
		{
			// Routes the CheckStatus timing through the actor overload, with the given samurai as
			// actor.
			return calcActivateSkillForAll(eSkillTiming.CheckStatus, samurai);
		}

		/// <summary>
		/// パーティーのサムライスキルの発動チェック [被アクション数].
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		public bool calcActivateSkillCalcAction(cSamurai samurai)
		{
			// Routes the CalcAction timing through the actor overload, with the given samurai as
			// actor.
			return calcActivateSkillForAll(eSkillTiming.CalcAction, samurai);
		}

		/// <summary>
		///  サムライスキルの発動チェック.
		/// </summary>
		/// <param name="samurai">サムライ</param>
		/// <returns>結果</returns>
		public bool calcActivateSkillShowDirection(cSamurai samurai)
		{
			// Routes the ShowDirection timing through the actor overload, with the given samurai
			// as actor.
			return calcActivateSkillForAll(eSkillTiming.ShowDirection, samurai);
		}

		/// <summary>
		///  サムライスキルの発動チェック.
		/// </summary>
		/// <param name="timing">発動条件</param>
		/// <param name="samurai">サムライ</param>
		/// <param name="isReserve">控えフラグ</param>
		/// <returns>結果</returns>
		public bool calcActivateSamuraiSkill(eSkillTiming timing, cSamurai samurai, bool isReserve = false)
		{
			bool added = false;

			// The callers in this class check checkEnableSkill too. Repeating it here gates direct
			// callers that skip calcActivateSkillForAll.
			if (!samurai.checkEnableSkill(false))
			{
				return false;
			}

			// A reserve samurai registers none of its samurai skills; only the log line is
			// written.
			if (!isReserve)
			{
				// Each samurai has three skill slots, 0 to 2, and an empty slot holds None.
				for (int i=0; i < 3; i++)
				{
					var skillId = samurai.getSamuraiSkill(i);
					if (skillId == eSamuraiSkill.None)
					{
						continue;
					}

					var skill = m_GameParamManager.getSamuraiSkillData(skillId);
					// Only the head skill of a chain goes through the timing, use-limit,
					// random-roll and term checks. Every skill reached through Chain is registered
					// without any check of its own.
					if (this.calcActivateSamuraiSkillData(skill, timing, samurai))
					{
						var chainIDList = new List<eSamuraiSkill>();
						// The key is the list size before this chain is added plus one. For
						// example, with 4 entries already present, every new entry from this chain
						// gets key 5. An entry that already exists is only re-armed and keeps its
						// older key.
						var key = m_ActivatedSkill.Count + 1;
						while (skill != null)
						{
							// added is overwritten at each step. setActivatedSkill returns false
							// only for null data, which cannot reach this line, so added is true
							// once any chain step has run.
							added = this.setActivatedSkill(skill, samurai, key);

							chainIDList.Add(skillId);

							// Chain is stored as an int and cast to the skill enum. Clearing skill
							// first means the loop ends unless the next link is loaded below.
							skillId = (eSamuraiSkill)skill.Chain;
							skill = null;

							// chainIDList prevents endless loops. With A→B→A, A and B are
							// registered once each and the walk stops when A comes back. A None
							// link, or a lookup that yields null, also ends it.
							if (skillId != eSamuraiSkill.None && !chainIDList.Contains(skillId))
							{
								skill = m_GameParamManager.getSamuraiSkillData(skillId);
							}
						}
					}
				}
			}
			else
			{
				Debug.Log("Skip reserved samurai's samurai skill");
			}

			// The log is written only when something was registered; the count shown includes
			// entries from earlier calls.
			if (added)
			{
				Debug.Log(eTTY.Battle, string.Format("added:{0} activatedSamuraiSkill:{1}", added, m_ActivatedSkill.Count));
			}

			return added;
		}
		/// <summary>
		///  リーダースキルの発動チェック.
		/// </summary>
		/// <param name="timing">発動条件</param>
		/// <param name="samurai">サムライ</param>
		/// <param name="isReserve">控えフラグ</param>
		/// <returns>結果</returns>
		public bool calcActivateLeaderSkill(eSkillTiming timing, cSamurai samurai, bool isReserve = false)
		{
			bool added = false;

			if (!samurai.checkEnableSkill(false))
			{
				return false;
			}

			// Unlike samurai skills, a samurai has a single leader skill rather than three slots.
			var skillId = samurai.getLeaderSkill();
			if (skillId != eLeaderSkill.None)
			{
				var skill = m_GameParamManager.getLeaderSkillData(skillId);

				// As with samurai skills, only the head is checked, with no rate boost (factor 1),
				// and the chain is followed unchecked. Leader entries get no effect key.
				if (this.calcActivateLeaderSkillData(skill, timing, samurai))
				{
					// Chain loop guard, same as for samurai skills: stops at None, at a null
					// lookup, or when an ID repeats.
					var chainIDList = new List<eLeaderSkill>();
					while (skill != null)
					{
						added = this.setActivatedSkill(skill, samurai);

						chainIDList.Add(skillId);

						skillId = (eLeaderSkill)skill.Chain;
						skill = null;

						if (skillId != eLeaderSkill.None && !chainIDList.Contains(skillId))
						{
							skill = m_GameParamManager.getLeaderSkillData(skillId);
						}
					}
				}
			}

			if (added)
			{
				Debug.Log(
					eTTY.Battle, 
					string.Format("added:{0} activatedLeaderSkill:{1}", added, m_ActivatedSkill.Count));
			}

			return added;
		}

		/// <summary>
		///  サムライスキルの発動チェック(行動者指定).
		/// </summary>
		/// <param name="timing">発動条件</param>
		/// <param name="samurai">サムライ</param>
		/// <param name="actor">行動者</param>
		/// <param name="isReserve">控えフラグ</param>
		/// <param name="isSupport">支援フラグ</param>
		/// <returns>結果</returns>
		public bool calcActivateSamuraiSkill(eSkillTiming timing, cSamurai samurai, cSamurai actor, bool isReserve, bool isSupport)
		{
			bool added = false;

			if (!samurai.checkEnableSkill(false))
			{
				return false;
			}

			if (!isReserve)
			{
				for (int i=0; i < 3; i++)
				{
					var skillId = samurai.getSamuraiSkill(i);
					if (skillId == eSamuraiSkill.None)
					{
						continue;
					}

					var skill = m_GameParamManager.getSamuraiSkillData(skillId);
					// isSupport is true when the owner is not the actor, as set by
					// calcActivateSkillForAll. The owner then offers only skills whose data has
					// SupportActive set.
					if (isSupport && !skill.SupportActive)
					{
						continue;
					}
					// The check is run against actor, not the owner. Terms such as states or hits
					// taken are judged for the acting samurai, and the rate boost is the actor's
					// getBattleStatusSamuraiSkillRate. The entry is still registered under
					// samurai.
					if (this.calcActivateSamuraiSkillData(skill, timing, actor))
					{
						var chainIDList = new List<eSamuraiSkill>();
						// Same key rule as the overload without an actor: the list size plus one,
						// shared by every new entry in this chain.
						var key = m_ActivatedSkill.Count + 1;
						while (skill != null)
						{
							added = this.setActivatedSkill(skill, samurai, key);

							chainIDList.Add(skillId);

							skillId = (eSamuraiSkill)skill.Chain;
							skill = null;

							if (skillId != eSamuraiSkill.None && !chainIDList.Contains(skillId))
							{
								skill = m_GameParamManager.getSamuraiSkillData(skillId);
							}
						}
					}
				}
			}
			else
			{
				Debug.Log("Skip reserved samurai's samurai skill");
			}

			if (added)
			{
				Debug.Log(eTTY.Battle, string.Format("added:{0} activatedSamuraiSkill:{1}", added, m_ActivatedSkill.Count));
			}

			return added;
		}

		/// <summary>
		///  リーダースキルの発動チェック(行動者指定).
		/// </summary>
		/// <param name="timing">発動条件</param>
		/// <param name="samurai">サムライ</param>
		/// <param name="actor">行動者</param>
		/// <param name="isReserve">控えフラグ</param>
		/// <param name="isSupport">支援フラグ</param>
		/// <returns>結果</returns>
		public bool calcActivateLeaderSkill(eSkillTiming timing, cSamurai samurai, cSamurai actor, bool isReserve, bool isSupport)
		{
			bool added = false;

			if (!samurai.checkEnableSkill(false))
			{
				return false;
			}

			var skillId = samurai.getLeaderSkill();
			if (skillId != eLeaderSkill.None)
			{
				var skill = m_GameParamManager.getLeaderSkillData(skillId);

				// Here the leader check is judged against samurai, the owner, the same way as in
				// the overload without an actor.
				if (this.calcActivateLeaderSkillData(skill, timing, samurai))
				{
					var chainIDList = new List<eLeaderSkill>();
					while (skill != null)
					{
						added = this.setActivatedSkill(skill, samurai);

						chainIDList.Add(skillId);

						skillId = (eLeaderSkill)skill.Chain;
						skill = null;

						if (skillId != eLeaderSkill.None && !chainIDList.Contains(skillId))
						{
							skill = m_GameParamManager.getLeaderSkillData(skillId);
						}
					}
				}
			}

			if (added)
			{
				Debug.Log(
					eTTY.Battle, 
					string.Format("added:{0} activatedLeaderSkill:{1}", added, m_ActivatedSkill.Count));
			}

			return added;
		}

		/// <summary>
		///  発動したスキルの登録.
		/// </summary>
		/// <param name="data">スキルデータ.</param>
		/// <param name="samurai">サムライ.</param>
		/// <returns></returns>
		private bool setActivatedSkill(cSamuraiSkillData data, cSamurai samurai, int effectKey)
		{
			// Null data, which can come from a failed lookup, registers nothing and is the only
			// case that returns false.
			if (data == null)
			{
				return false;
			}
			bool find = false;
			bool added = false;

			int i;
			// Linear search for an entry with the same skill ID and samurai. This method adds an
			// entry only when none is found, so it keeps at most one entry per pair.
			for (i=0; i < m_ActivatedSkill.Count; i++)
			{
				if (((sActivatedSkill)m_ActivatedSkill[i]).checkSameSamuraiSkill(data.SamuraiSkillID, samurai))
				{
					// The entry is unboxed, its Activated flag is cleared and it is written back.
					// Clearing the flag lets getActivateSamuraiSkill hand the entry out again. Use
					// is kept, so the limit counts across registrations.
					sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[i];
					skill.setActivatedFlag(false);
					find = true;
					m_ActivatedSkill[i] = skill;
					break;
				}
			}
			// The result is true both for a re-armed entry and for a new one.
			added = true;
			if (find)
			{
				return added;
			}

			cSamuraiSkill skl = new cSamuraiSkill(data);
			if (skl != null)
			{
				// A new entry starts with Use 0 and Activated false and is appended at the end.
				// Its index is what getActivateSamuraiSkill(timing, number) uses.
				sActivatedSkill active = new sActivatedSkill(skl, samurai, effectKey);
				m_ActivatedSkill.Add(active);
			}
			return added;
		}

		/// <summary>
		///  発動したリーダースキルの登録.
		/// </summary>
		/// <param name="data">リーダースキルデータ.</param>
		/// <param name="samurai">サムライ.</param>
		/// <returns></returns>
		private bool setActivatedSkill(cLeaderSkillData data, cSamurai samurai)
		{
			if (data == null)
			{
				return false;
			}
			bool find = false;
			bool added = false;

			int i;
			// Same search, re-arm and append logic as the samurai-skill overload, matching on
			// LeaderSkillID and samurai.
			for (i=0; i < m_ActivatedSkill.Count; i++)
			{
				if (((sActivatedSkill)m_ActivatedSkill[i]).checkSameLeaderSkill(data.LeaderSkillID, samurai))
				{
					sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[i];
					skill.setActivatedFlag(false);
					find = true;
					m_ActivatedSkill[i] = skill;
					added = true;
					break;
				}
			}
			added = true;
			if (find)
			{
				return added;
			}

			cLeaderSkill skl = new cLeaderSkill(data);
			if (skl != null)
			{
				// Leader entries are built with the leader constructor, so EffectKey is 0.
				sActivatedSkill active = new sActivatedSkill(skl, samurai);
				m_ActivatedSkill.Add(active);
			}
			return added;
		}

		/// <summary>
		/// パーティーのサムライスキルの発動チェック.
		/// </summary>
		/// <returns>結果</returns>
		/// <param name="timing">発動条件</param>
		public bool calcActivateSkillForAll(eSkillTiming timing)
		{
			bool added = false;

			// None is refused before the deck is read, so no skill with a None timing is ever
			// offered here.
			if (timing == eSkillTiming.None)
			{
				return false;
			}

			cDeck pDeck			= m_Player.Deck;

			cSamurai reservedSamurai = null;
			// The reserve samurai is looked up only when reserveIndex is negative. Otherwise
			// reservedSamurai stays null, no non-null samurai compares equal to it, and every
			// samurai is treated as not reserved.
			if(pDeck.reserveIndex < 0) reservedSamurai = pDeck.getReservedSamurai();

			int i;
			cSamurai samurai;
			bool noDeadSkill = false;

			// Four slots are read through getSamuraiOnReserve. m_BattleCalc.Damage is indexed by
			// the same slot number, so it must hold at least four entries.
			for (i=0; i < 4; i++)		// ゲスト含む
			{
				samurai = pDeck.getSamuraiOnReserve(i);

				if (samurai == null)
				{
					continue;
				}
				// At EndAction, a samurai whose slot took damage this action (Damage[i] > 0) is
				// still offered its skills even if dead. At any other timing, or without damage,
				// dead samurai are skipped.
				if (timing == eSkillTiming.EndAction && m_BattleCalc.Damage[i] > 0)
				{
					// The flag is set on every pass through the if and its else, so one slot's
					// result never carries over to the next.
					noDeadSkill = true;
				}
				else {
					noDeadSkill = false;
				}
				if (samurai.IsDead && !noDeadSkill)
				{
					continue;
				}

				if (!samurai.checkEnableSkill(false))
				{
					continue;
				}

                // The third argument marks the reserve samurai, whose samurai skills are skipped
                // inside calcActivateSamuraiSkill.
                if (calcActivateSamuraiSkill(timing, samurai, samurai == reservedSamurai)) 
				{
					added = true;
				}
			}

			// Leader skills come from two sources: the deck leader and the friend samurai without
			// a guest. Either may be null and is then skipped. Death is not checked here, only
			// checkEnableSkill.
			var samuraiList = new ArrayList();

			// リーダースキル発動
			samuraiList.Add(pDeck.getLeaderSamurai());
			samuraiList.Add(pDeck.getFriendSamuraiNoGuest());

			foreach (cSamurai s in samuraiList)
			{

				if (s == null)
				{
					continue;
				}
				
				if (!s.checkEnableSkill(false))
				{
					continue;
				}

				if (calcActivateLeaderSkill(timing, s, s == reservedSamurai))
				{
					added = true;
				}
			}

			// True if any samurai skill or leader skill was registered or re-armed during this
			// call.
			return added;
		}
		/// <summary>
		/// パーティーのサムライスキルの発動チェック.
		/// </summary>
		/// <returns>結果</returns>
		/// <param name="timing">発動条件</param>
		public bool calcActivateSkillForAll(eSkillTiming timing, cSamurai actor)
		{
			bool noDeadSkill = false;
			bool added = false;

			if (timing == eSkillTiming.None)
			{
				return false;
			}

			cDeck pDeck			= m_Player.Deck;

			cSamurai reservedSamurai = null;
			if(pDeck.reserveIndex < 0) reservedSamurai = pDeck.getReservedSamurai();

			int i;
			cSamurai samurai;

			// Five slots are read through getSamurai, so m_BattleCalc.Damage must hold at least
			// five entries for the EndAction test.
			for (i=0; i < 5; i++)
			{
				samurai = pDeck.getSamurai(i);

				if (samurai == null)
				{
					continue;
				}
				if (timing == eSkillTiming.EndAction && m_BattleCalc.Damage[i] > 0)
				{
					noDeadSkill = true;
				}
				else {
					noDeadSkill = false;
				}
				if (samurai.IsDead && !noDeadSkill)
				{
					continue;
				}

				if (!samurai.checkEnableSkill(false))
				{
					continue;
				}

				// A samurai other than the actor is treated as support, so only its SupportActive
				// skills are considered. All terms are judged against the actor.
				if (calcActivateSamuraiSkill(timing, samurai, actor, samurai == reservedSamurai, samurai != actor)) {
					added = true;
				}
			}

			var samuraiList = new ArrayList();

			// リーダースキル発動
			samuraiList.Add(pDeck.getLeaderSamurai());
			samuraiList.Add(pDeck.getFriendSamuraiNoGuest());

			foreach (cSamurai s in samuraiList)
			{

				if (s == null)
				{
					continue;
				}
				
				if (!s.checkEnableSkill(false))
				{
					continue;
				}

				// The leader and friend are offered their leader skills with the same reserve and
				// support flags.
				if (calcActivateLeaderSkill(timing, s, actor, s == reservedSamurai, s != actor))
				{
					added = true;
				}
			}

			return added;
		}

		/// <summary>
		/// サムライスキルの発動チェック.
		/// </summary>
		/// <param name="skill">サムライスキル.</param>
		/// <param name="timing">発動タイミング.</param>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		public bool calcActivateSamuraiSkillData(cSamuraiSkillData skill, eSkillTiming timing, cSamurai samurai)
		{
			if (skill == null)
			{
				return false;
			}
			if (samurai == null)
			{
				return false;
			}

			// The base method checks timing again. This early exit avoids scanning the list for a
			// skill that cannot fire at this timing anyway.
			if (timing != skill.Timing)
			{
				return false;
			}

			int i;
			// Only the first entry for this skill and samurai is consulted. If its limit is
			// reached, the skill is refused before any random roll. For example, Count 1 with Use
			// 1 stays blocked until ResetSamuraiSkillUseCount.
			for (i=0; i < m_ActivatedSkill.Count; i++)
			{
				var skillData = (sActivatedSkill)m_ActivatedSkill[i];
				if (skillData.checkSameSamuraiSkill((eSamuraiSkill)skill.SamuraiSkillID, samurai))
				{
					if (!((sActivatedSkill)m_ActivatedSkill[i]).checkSkillUseNumOver())
					{
						return false;
					}
					break;
				}
			}

			// The owner's getBattleStatusSamuraiSkillRate scales the skill's Ratio. In the actor
			// overloads, the samurai passed here is the actor.
			return calcActivateBaseSamuraiSkillData(skill, timing, samurai, samurai.getBattleStatusSamuraiSkillRate());
		}

		/// <summary>
		/// リーダースキルの発動チェック.
		/// </summary>
		/// <param name="skill">リーダースキル.</param>
		/// <param name="timing">発動タイミング.</param>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		public bool calcActivateLeaderSkillData(cLeaderSkillData skill, eSkillTiming timing, cSamurai samurai)
		{
			if (skill == null)
			{
				return false;
			}
			if (samurai == null)
			{
				return false;
			}

			if (timing != skill.Timing)
			{
				return false;
			}

			// Same use-limit gate as for samurai skills, applied to this leader skill and samurai.
			for (int i=0; i < m_ActivatedSkill.Count; i++)
			{
				var skillData = (sActivatedSkill)m_ActivatedSkill[i];
				if (skillData.checkSameLeaderSkill((eLeaderSkill)skill.LeaderSkillID, samurai))
				{
					if (!((sActivatedSkill)m_ActivatedSkill[i]).checkSkillUseNumOver())
					{
						return false;
					}
					break;
				}
			}

			// No rate boost is given, so a leader skill's Ratio is used as is (factor 1).
			return calcActivateBaseSamuraiSkillData(skill, timing, samurai);
		}

		/// <summary>
		/// BaseSamuraiSkillの発動チェック.
		/// </summary>
		/// <param name="data">サムライスキル.</param>
		/// <param name="timing">発動タイミング.</param>
		/// <param name="samurai">サムライ.</param>
		/// <returns></returns>
		private bool calcActivateBaseSamuraiSkillData(cBaseSamuraiSkillData data, eSkillTiming timing, cSamurai samurai, float rateBoost = 1f)
		{
			if (data == null)
			{
				return false;
			}
			if (samurai == null)
			{
				return false;
			}

			if (timing != data.Timing)
			{
				return false;
			}

			// A skill marked Disable is refused whenever m_BattleCalc.isActionForAll() reports the
			// current action as aimed at all. No other EnableForAll value blocks here.
			if (data.EnableForAll != eSamuraiSkillEnableForAll.None
				&& data.EnableForAll == eSamuraiSkillEnableForAll.Disable
				&& m_BattleCalc.isActionForAll()
			) {
				return false;
			}

			// Random.Range with int arguments excludes the upper bound, so the roll is 0 to 99.
			var ratio = UnityEngine.Random.Range(0, 100);
			// The product is truncated toward zero. For example, Ratio 30 with boost 1.5 gives 45,
			// and Ratio 25 with boost 1.1 gives 27.
			var active = (int)(data.Ratio * rateBoost);

			// The skill passes when roll <= active. With active 45, rolls 0 to 45 pass, which is
			// 46 outcomes of 100. Any active of 99 or more always passes, and active 0 still
			// passes on a roll of 0.
			if (ratio > active)
			{
				return false;
			}

			// Every one of the TermMax terms must pass. The roll is made first, so the random
			// sequence is advanced even when a term fails afterwards.
			for (int i = 0; i < cBaseSamuraiSkillData.TermMax; i++)
			{
				var term = data.Term[i];

				if (!checkActivateSkillTerm(term, samurai, data))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		///  発動条件のチェック.
		/// </summary>
		/// <param name="term">発動条件.</param>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTerm(cBaseSamuraiSkillData.sTerm term, cSamurai samurai, cBaseSamuraiSkillData data)
		{
			// Each case returns false only when its check fails. A passing case, or any term value
			// not listed here, returns true, so an unused term slot never blocks a skill.
			switch (term.Term)
			{
				// term.Value is the party HP percentage threshold.
				case eSkillTerm.No001:
					// HP:rate%以下
					if (!checkActivateSkillTermPartyHPRate(term.Value))
					{
						return false;
					}
					break;
				case eSkillTerm.No002:
					// 魔王/守護者
					if (!checkActivateSkillTermSymbolEnemy())
					{
						return false;
					}
					break;
				// No003 looks at the whole party and ignores the samurai being checked.
				case eSkillTerm.No003:
					// 魅了状態
					if (!checkActivateSkillTermConfuseSamurai())
					{
						return false;
					}
					break;
				case eSkillTerm.No004:
					// 待機状態
					if (!checkActivateSkillTermWaitingSamurai(samurai))
					{
						return false;
					}
					break;
				case eSkillTerm.No005:
					// 状態異常
					if (!checkActivateSkillTermNegativeStatus(samurai))
					{
						return false;
					}
					break;
				// No006 to No011, No015, No020 and No030 read CommandActionData, the player's
				// current command. No012 to No014 and No021 to No029 read EnemyActionData instead.
				case eSkillTerm.No006:
					// 攻撃アクション
					if (!checkActivateSkillTermAttackAction())
					{
						return false;
					}
					break;
				case eSkillTerm.No007:
					// 物理攻撃
					if (!checkActivateSkillTermPhysicalAttack())
					{
						return false;
					}
					break;
				case eSkillTerm.No008:
					// 魔法攻撃
					if (!checkActivateSkillTermMagicAttack())
					{
						return false;
					}
					break;
				// No009 runs the same physical-attack check as No007.
				case eSkillTerm.No009:
					// 物理攻撃
					if (!checkActivateSkillTermPhysicalAttack())
					{
						return false;
					}
					break;
				case eSkillTerm.No010:
					// 魔法ダメージ
					if (!checkActivateSkillTermMagicDamage())
					{
						return false;
					}
					break;
				case eSkillTerm.No011:
					// 状態異常付加
					if (!checkActivateSkillTermAddNegativeStatus())
					{
						return false;
					}
					break;
				case eSkillTerm.No012:
					// 物理被弾
					if (!checkActivateSkillTermUnderPhysicalAttack(samurai))
					{
						return false;
					}
					break;
				case eSkillTerm.No013:
					// 魔法被弾
					if (!checkActivateSkillTermUnderMagicAttack(samurai))
					{
						return false;
					}
					break;
				case eSkillTerm.No014:
					// 状態異常被弾
					if (!checkActivateSkillTermReceiveNegativeStatus(samurai))
					{
						return false;
					}
					break;
				case eSkillTerm.No015:
					// 回復アクション
					if (!checkActivateSkillTermHealAction())
					{
						return false;
					}
					break;
				// No016 passes whenever m_BattleCalc reports that the kunoichi pursuit is being
				// called.
				case eSkillTerm.No016:
					// くノ一追撃
					if (!m_BattleCalc.checkCallKunoichiPursuit())
					{
						return false;
					}
					break;
				case eSkillTerm.No017:
					// 戦闘不能
					if (!checkActivateSkillTermDead(samurai))
					{
						return false;
					}
					break;
				case eSkillTerm.No018:
					// 倒される
					if (!checkActivateSkillTermDown(samurai))
					{
						return false;
					}
					break;
				case eSkillTerm.No019:
					// 倒される予定
					if (!checkActivateSkillTermWillDown(samurai))
					{
						return false;
					}
					break;
				case eSkillTerm.No020:
					// 物理&魔法 攻撃
					if (!checkActivateSkillTermPhysicalAndMagicAttack())
					{
						return false;
					}
					break;
				case eSkillTerm.No021:
					// 物理&魔法 被弾
					if (!checkActivateSkillTermUnderPhysicalAndMagicAttack(samurai))
					{
						return false;
					}
					break;
				// No022 to No027 each test one fixed element. No028 takes its elements from the
				// skill data instead.
				case eSkillTerm.No022:
					// 炎被弾
					if (!checkActivateSkillTermUnderAttack(samurai, eElement.Fire))
					{
						return false;
					}
					break;
				case eSkillTerm.No023:
					// 水被弾
					if (!checkActivateSkillTermUnderAttack(samurai, eElement.Water))
					{
						return false;
					}
					break;
				case eSkillTerm.No024:
					// 雷被弾
					if (!checkActivateSkillTermUnderAttack(samurai, eElement.Thunder))
					{
						return false;
					}
					break;
				case eSkillTerm.No025:
					// 風被弾
					if (!checkActivateSkillTermUnderAttack(samurai, eElement.Wind))
					{
						return false;
					}
					break;
				case eSkillTerm.No026:
					// 光被弾
					if (!checkActivateSkillTermUnderAttack(samurai, eElement.Light))
					{
						return false;
					}
					break;
				case eSkillTerm.No027:
					// 闇被弾
					if (!checkActivateSkillTermUnderAttack(samurai, eElement.Dark))
					{
						return false;
					}
					break;
				case eSkillTerm.No028:
					// 指定属性被弾
					if (!checkActivateSkillTermUnderAttackSelectedElement(samurai, data))
					{
						return false;
					}
					break;
				// No029 and No030 use overloads that ask the skill's own checkNegativeStatus,
				// rather than the status trend data, whether the status counts.
				case eSkillTerm.No029:
					// 状態異常被弾
					if (!checkActivateSkillTermReceiveNegativeStatus(samurai, data))
					{
						return false;
					}
					break;
				case eSkillTerm.No030:
					// 状態異常付加
					if (!checkActivateSkillTermAddNegativeStatus(data))
					{
						return false;
					}
					break;
				// No031 to No033 compare m_BattleCalc.Turn with term.Value: equal to it, at least
				// it, and at most it.
				case eSkillTerm.No031:
					// 戦闘ターン
					if (!checkActivateSkillTermTriggerTurn(term.Value))
					{
						return false;
					}
					break;
				case eSkillTerm.No032:
					// 戦闘ターン以上
					if (!checkActivateSkillTermTriggerTurnOver(term.Value))
					{
						return false;
					}
					break;
				case eSkillTerm.No033:
					// 戦闘ターン以下
					if (!checkActivateSkillTermTriggerTurnBefore(term.Value))
					{
						return false;
					}
					break;
				// term.Value is passed as the ID to checkUniqueSamuraiOnReserve. No035 and No036
				// read their lists from the skill data instead.
				case eSkillTerm.No034:
					// 指定サムライがデッキにいる
					if (!checkActivateSkillTermUniqueSamuraiInDeck(term.Value))
					{
						return false;
					}
					break;
				case eSkillTerm.No035:
					// 同属性がデッキにいる
					if (!checkActivateSkillTermElementSamuraiInDeck(data))
					{
						return false;
					}
					break;
				case eSkillTerm.No036:
					// 武器タイプがデッキにいる
					if (!checkActivateSkillTermWeaponTypeSamuraiInDeck(data))
					{
						return false;
					}
					break;
				default:
					break;
			}
			return true;
		}

		/// <summary>
		///  影響を受ける属性か.
		/// </summary>
		/// <param name="element">攻撃属性.</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermSamuraiElement(eElement element)
		{
			// 攻撃属性とパーティー内で一致する属性がいるか
			int i;
			// Returns true at the first living samurai in slots 0 to 4 whose Element equals the
			// given one. An empty or all-dead deck gives false.
			cSamurai samurai = null;
			for (i=0; i < 5; i++)		// ゲストを含まない
			{
				samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai == null)
				{
					continue;
				}
				if (samurai.IsDead)
				{
					continue;
				}
				if (samurai.Element == element)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  HP:rate%以下.
		/// </summary>
		/// <param name="rate">rate%以下.</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermPartyHPRate(int rate)
		{
			int i;
			cSamurai samurai;
			int hpSum = 0;
			int hpMaxSum = 0;

			// Dead samurai in slots 0 to 4 still count toward both sums; only empty slots are
			// skipped.
			for (i=0; i < 5; i++)		// ゲストを含まない
			{
				samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai == null)
				{
					continue;
				}
				hpSum += samurai.HP;
				hpMaxSum += samurai.HPMax;
			}

			// Integer percentage, truncated. For example, HP 450 of 1000 gives 45. At least one
			// counted samurai must have a nonzero HPMax, or the division throws.
			var result = 100 * hpSum / hpMaxSum;

			// The comparison is strict. With result 45, a rate of 50 passes but a rate of 45 does
			// not.
			if (result < rate)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  魔王/守護者.
		/// </summary>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermSymbolEnemy()
		{
			// Any missing link (parameter manager, field data or encountered party) gives false.
			// Otherwise the result is the party's BossFlag.
			var gameParam = cGameManager.GetInstance().ParamManager;
			if (gameParam == null)
			{
				return false;
			}
			var fieldData = gameParam.FieldData;
			if (fieldData == null)
			{
				return false;
			}
			var partyEnemy = fieldData.getEncountEnemyParty();
			if (partyEnemy == null)
			{
				return false;
			}
			if (partyEnemy.BossFlag) {
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  魅了状態のサムライがいるか.
		/// </summary>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermConfuseSamurai()
		{
			// サムライがいない場合は判定失敗
			int i;
			cSamurai samurai;

			for (i = 0; i < 5; i++)		// ゲストを含まない
			{
				// Returns true at the first living, confused samurai in slots 0 to 4. Dead samurai
				// are ignored even if the status remains on them.
				samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai == null)
				{
					continue;
				}
				if (samurai.IsDead)
				{
					continue;
				}
				if (samurai.checkBattleStatus(eBattleStatus.Confuse))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  待機状態のサムライがいるか.
		/// </summary>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermWaitingSamurai(cSamurai samurai)
		{
			// Delegates to the battle calculation's wait check for this one samurai.
			return m_BattleCalc.checkSamuraiWaitPerform(samurai);
		}

		/// <summary>
		///  --(特殊条件)--
		///  状態異常.
		/// </summary>
		/// <param name="samurai">サムライ</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermNegativeStatus(cSamurai samurai)
		{
			// The samurai must be non-null. calcActivateBaseSamuraiSkillData guarantees this
			// before any term is checked.
			return samurai.checkBattleStatusNegative();
		}

		/// <summary>
		///  --(特殊条件)--
		///  攻撃アクション.
		/// </summary>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermAttackAction()
		{
			// Only the target range is examined: any command aimed at one enemy or all enemies
			// counts, whatever its attack type and including support actions.
			var data = m_BattleCalc.CommandActionData;

			if (data == null)
			{
				return false;
			}

			// 攻撃アクション時
			if (data.Range == eAttackRange.EnemySingle
				|| data.Range == eAttackRange.EnemyAll
			) {
				return true;
			}

			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  物理攻撃.
		/// </summary>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermPhysicalAttack()
		{
			var data = m_BattleCalc.CommandActionData;

			if (data == null)
			{
				return false;
			}
			// The command must target enemies and be Physical. Support actions are not filtered
			// here.
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			// 攻撃アクション時(単体/全体)
			if (data.AttackType == eAttackType.Physical)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  魔法攻撃.
		/// </summary>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermMagicAttack()
		{
			var data = m_BattleCalc.CommandActionData;

			if (data == null)
			{
				return false;
			}
			// Same range rule as the physical check, requiring AttackType Magic.
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			if (data.AttackType == eAttackType.Magic)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  魔法ダメージ.
		/// </summary>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermMagicDamage()
		{
			var data = m_BattleCalc.CommandActionData;

			if (data == null)
			{
				return false;
			}
			// Support actions are excluded first. This is the difference from
			// checkActivateSkillTermMagicAttack, which otherwise tests the same range and type.
			if (cBattleCalcCommon.checkSupportAction(data))
			{
				return false;
			}
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			if (data.AttackType == eAttackType.Magic)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  状態異常付与.
		/// </summary>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermAddNegativeStatus()
		{
			// Requires a command aimed at enemies that adds a status whose StatusTrend in the
			// parameter data is Negative. A status with no data record gives false.
			var data = m_BattleCalc.CommandActionData;

			if (data == null)
			{
				return false;
			}
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			// 付加する状態異常
			eBattleStatus eStatus = data.AddStatus;
			if (eStatus == eBattleStatus.None)
			{
				return false;
			}

			var cStatus = m_GameParamManager.getBattleStatusData(eStatus);

			if (cStatus == null)
			{
				return false;
			}

			if (cStatus.StatusTrend == eStatusTrend.Negative)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same range and AddStatus checks as the overload above. Whether the status counts is
		/// decided by the skill's checkNegativeStatus rather than by the status trend data.
		/// </summary>
		private bool checkActivateSkillTermAddNegativeStatus(cBaseSamuraiSkillData skill)
		{
			cCommandActionData data = m_BattleCalc.CommandActionData;

			if (data == null)
			{
				return false;
			}
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			// 付加する状態異常
			eBattleStatus eStatus = data.AddStatus;
			if (eStatus == eBattleStatus.None)
			{
				return false;
			}

			if (skill.checkNegativeStatus(eStatus))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  物理被弾.
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermUnderPhysicalAttack(cSamurai samurai)
		{
			if (samurai == null)
			{
				return false;
			}
			// Hit terms read the enemy's current action, not the player's command.
			var data = m_BattleCalc.EnemyActionData;
			if (data == null)
			{
				return false;
			}

			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			// Support actions are rejected, so only damaging enemy actions count as hits.
			if (cBattleCalcCommon.checkSupportAction(data))
			{
				return false;
			}

			if (data.AttackType == eAttackType.Physical)
			{
				// 無効
				if (data.Range == eAttackRange.EnemySingle && samurai.Interrupt != null)
				{
					// A single-target physical attack counts as blocked when samurai.Interrupt is
					// set. An attack on all targets ignores Interrupt.
					return false;
				}
				// 吸収
				// 反射
				if (samurai.checkAbsorptionElement(data.Element) || samurai.checkReflexElement(data.Element))
				{
					return false;
				}

				// Reaching here means the physical hit landed on samurai: it was not stopped by an
				// Interrupt, and its element was neither absorbed nor reflected.
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  魔法被弾.
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermUnderMagicAttack(cSamurai samurai)
		{
			if (samurai == null)
			{
				return false;
			}
			var data = m_BattleCalc.EnemyActionData;
			if (data == null)
			{
				return false;
			}

			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			if (cBattleCalcCommon.checkSupportAction(data))
			{
				return false;
			}

			// 吸収
			// 反射
			if (samurai.checkAbsorptionElement(data.Element) || samurai.checkReflexElement(data.Element))
			{
				return false;
			}

			// Absorption and reflection were already checked for every attack type. Interrupt is
			// not consulted for magic.
			if (data.AttackType == eAttackType.Magic)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  状態異常付与被弾.
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermReceiveNegativeStatus(cSamurai samurai)
		{
			// Only the enemy action's range and added status matter here. Interrupt, absorption
			// and reflection are not checked, and support actions are not filtered.
			if (samurai == null)
			{
				return false;
			}

			cEnemyActionData data = m_BattleCalc.EnemyActionData;
			if (data == null)
			{
				return false;
			}
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			// 付加する状態異常
			eBattleStatus eStatus = data.AddStatus;
			if (eStatus == eBattleStatus.None)
			{
				return false;
			}

			cBattleStatusData cStatus = m_GameParamManager.getBattleStatusData(eStatus);

			if (cStatus == null)
			{
				return false;
			}

			if (cStatus.StatusTrend == eStatusTrend.Negative)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same as the overload above, except that the skill's checkNegativeStatus decides whether
		/// the added status counts.
		/// </summary>
		private bool checkActivateSkillTermReceiveNegativeStatus(cSamurai samurai, cBaseSamuraiSkillData skill)
		{
			if (samurai == null)
			{
				return false;
			}

			cEnemyActionData data = m_BattleCalc.EnemyActionData;
			if (data == null)
			{
				return false;
			}
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			// 付加する状態異常
			eBattleStatus eStatus = data.AddStatus;
			if (eStatus == eBattleStatus.None)
			{
				return false;
			}

			if (skill.checkNegativeStatus(eStatus))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  回復アクション.
		/// </summary>
		/// <returns>結果</returns>
		public bool checkActivateSkillTermHealAction()
		{
			// Either a Heal icon or a Heal1 special type qualifies. Range and target are not
			// examined.
			cCommandActionData data = m_BattleCalc.CommandActionData;

			if (data == null)
			{
				return false;
			}

			if (data.Icon == eCommandActionIcon.Heal)
			{
				return true;
			}
			if (data.SpecialDataType == eSamuraiSpecialType.Heal1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  戦闘不能.
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		public bool checkActivateSkillTermDead(cSamurai samurai)
		{
			// Reports only the current dead state; checkActivateSkillTermDown asks whether the
			// samurai fell during this action.
			if (samurai == null)
			{
				return false;
			}

			// 戦闘不能
			if (samurai.IsDead)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  戦闘不能になった.
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		public bool checkActivateSkillTermDown(cSamurai samurai)
		{
			// Delegates to m_BattleCalc, which decides whether the samurai was downed by the
			// current action.
			return m_BattleCalc.checkDownThisAction(samurai);
		}

		/// <summary>
		///  --(特殊条件)--
		///  戦闘不能になる予定.
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		public bool checkActivateSkillTermWillDown(cSamurai samurai)
		{
			// Delegates to m_BattleCalc, which decides whether the current action is going to down
			// the samurai.
			return m_BattleCalc.checkWillDownThisAction(samurai);
		}

		/// <summary>
		///  --(特殊条件)--
		///  物理と魔法のダメージ攻撃.
		/// </summary>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermPhysicalAndMagicAttack()
		{
			// Any non-support command aimed at enemies passes. AttackType is not examined, so
			// physical and magic commands both count.
			var data = m_BattleCalc.CommandActionData;

			if (data == null)
			{
				return false;
			}


			if (cBattleCalcCommon.checkSupportAction(data))
			{
				return false;
			}
				
			// 攻撃アクション時
			if (data.Range == eAttackRange.EnemySingle
				|| data.Range == eAttackRange.EnemyAll)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  物理と魔法のダメージ被弾.
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermUnderPhysicalAndMagicAttack(cSamurai samurai)
		{
			// Passes for any non-support enemy attack on one or all targets whose element the
			// samurai neither absorbs nor reflects.
			if (samurai == null)
			{
				return false;
			}
			var data = m_BattleCalc.EnemyActionData;
			if (data == null)
			{
				return false;
			}
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}

			if (cBattleCalcCommon.checkSupportAction(data))
			{
				return false;
			}

			// 吸収
			// 反射
			if (samurai.checkAbsorptionElement(data.Element) || samurai.checkReflexElement(data.Element))
			{
				return false;
			}

			if (data.AttackType == eAttackType.Physical)
			{
				// 無効
				if (data.Range == eAttackRange.EnemySingle && samurai.Interrupt != null)
				{
					return false;
				}
			}

			// For example, a single-target magic hit passes even with Interrupt set, while a
			// single-target physical hit with Interrupt set fails.
			return true;
		}

		/// <summary>
		///  --(特殊条件)--
		///  指定属性被弾.
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <param name="element">属性.</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermUnderAttack(cSamurai samurai, eElement element)
		{
			// Support actions are not filtered in this check, unlike the physical and magic hit
			// checks.
			if (samurai == null)
			{
				return false;
			}
			var data = m_BattleCalc.EnemyActionData;
			if (data == null)
			{
				return false;
			}
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll) {
				return false;
			}

			// 指定属性
			if (data.Element != element)
			{
				return false;
			}

			// 物理
			if (data.AttackType == eAttackType.Physical)
			{
				// 無効
				if (data.Range == eAttackRange.EnemySingle && samurai.Interrupt != null)
				{
					return false;
				}
				// 吸収
				// 反射
				if (samurai.checkAbsorptionElement(data.Element) || samurai.checkReflexElement(data.Element))
				{
					return false;
				}
			}
			// A magic attack of the matching element passes without the Interrupt, absorb and
			// reflect checks that a physical one gets.
			return true;
		}

		/// <summary>
		///  --(特殊条件)--
		///  指定属性被弾.
		/// </summary>
		/// <param name="samurai">サムライ.</param>
		/// <param name="skill">スキルデータ.</param>
		/// <returns>結果</returns>
		private bool checkActivateSkillTermUnderAttackSelectedElement(cSamurai samurai, cBaseSamuraiSkillData skill)
		{
			if (samurai == null)
			{
				return false;
			}
			var data = m_BattleCalc.EnemyActionData;
			if (data == null)
			{
				return false;
			}
			if (data.Range != eAttackRange.EnemySingle
				&& data.Range != eAttackRange.EnemyAll
			) {
				return false;
			}


			// 指定属性
			if (!skill.checkActionElement(data.Element))
			{
				return false;
			}

			// 物理
			if (data.AttackType == eAttackType.Physical)
			{
				// 無効
				if (data.Range == eAttackRange.EnemySingle && samurai.Interrupt != null)
				{
					return false;
				}
				// 吸収
				// 反射
				if (samurai.checkAbsorptionElement(data.Element) || samurai.checkReflexElement(data.Element))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		///  --(特殊条件)--
		///  戦闘ターン.
		/// </summary>
		/// <param name="turn">ターン数.</param>
		/// <returns>結果</returns>
		public bool checkActivateSkillTermTriggerTurn(int turn)
		{
			// Exact match only. For example, with term value 3 this passes on turn 3 and on no
			// other turn.
			if (m_BattleCalc.Turn == turn)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  戦闘ターン以上.
		/// </summary>
		/// <param name="turn">ターン数.</param>
		/// <returns>結果</returns>
		public bool checkActivateSkillTermTriggerTurnOver(int turn)
		{
			// Inclusive. With value 3, turns 3, 4 and onward pass.
			if (m_BattleCalc.Turn >= turn)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  戦闘ターン以下.
		/// </summary>
		/// <param name="turn">ターン数.</param>
		/// <returns>結果</returns>
		public bool checkActivateSkillTermTriggerTurnBefore(int turn)
		{
			// Inclusive. With value 3, turns up to and including 3 pass.
			if (m_BattleCalc.Turn <= turn)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  --(特殊条件)--
		///  指定サムライがデッキにいる.
		/// </summary>
		/// <param name="id">ID(eDeckFriend).</param>
		/// <returns>結果</returns>
		public bool checkActivateSkillTermUniqueSamuraiInDeck(int id)
		{
			cDeck deck = m_Player.Deck;

			// The check is delegated to the deck's checkUniqueSamuraiOnReserve with the term's ID.
			if (deck.checkUniqueSamuraiOnReserve(id))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tries the eElement values 0 to 7 in order. Returns true at the first one that the skill
		/// accepts and that some samurai on the deck has.
		/// </summary>
		public bool checkActivateSkillTermElementSamuraiInDeck(cBaseSamuraiSkillData data)
		{
			for (int i = 0; i < 8; i++)
			{
				eElement element = (eElement)i;
				if (data.checkSamuraiElement(element)
					&& m_Player.Deck.checkElementSamuraiOnReserve(element))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Same approach for the eWeaponType values 0 to 11: true at the first type that the skill
		/// accepts and that the deck holds.
		/// </summary>
		public bool checkActivateSkillTermWeaponTypeSamuraiInDeck(cBaseSamuraiSkillData data)
		{
			for (int i = 0; i < 12; i++)
			{
				eWeaponType weaponType = (eWeaponType)i;
				if (data.checkSamuraiWeaponType(weaponType)
					&& m_Player.Deck.checkWeaponTypeSamuraiOnReserve(weaponType))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// リーダースキルの発動(味方に).
		/// </summary>
		/// <returns>結果.</returns>
		/// <param name="actor">戦闘中のサムライ.</param>
		/// <param name="skill">サムライスキル.</param>
		/// <param name="samurai">スキル発動者.</param>
		/// <param name="effect">演出.</param>
		public bool calcAddLeaderSkillForSamurai(cSamurai actor, cLeaderSkill skill, cSamurai samurai, bool effect = true)
		{
			// Target rules come first, so a one-shot effect is never applied to a samurai outside
			// the skill's target rules.
			if (!this.checkSkillTarget(skill.Data, samurai))
			{
				return false;
			}

			// One-shot effects are carried out inside checkOneShotSkill, which then returns true.
			// A false result here therefore means that no lasting status was added, not that
			// nothing happened.
			if (this.checkOneShotSkill(actor, skill.Data, samurai))
			{
				return false;
			}

			cBattleStatus cBStatus = this.calcBattleStatus(skill.Data);
			// A leader skill's status is added with effect key 0; the effect argument decides
			// whether it is shown.
			m_BattleCalc.addBattleStatusForSamurai(samurai, cBStatus, 0, effect);

			return true;
		}

		/// <summary>
		/// サムライスキルの発動(味方に).
		/// </summary>
		/// <returns>結果.</returns>
		/// <param name="actor">戦闘中のサムライ.</param>
		/// <param name="skill">サムライスキル.</param>
		/// <param name="samurai">スキル発動者.</param>
		/// <param name="effect_key">演出キー.</param>
		public bool calcAddSamuraiSkillForSamurai(cSamurai actor, cSamuraiSkill skill, cSamurai samurai, int effect_key)
		{
			if (!this.checkSkillTarget(skill.Data, samurai))
			{
				return false;
			}

			// The one-shot effect has already run in checkOneShotSkill. The branch below only
			// requests its solo cutin.
			if (this.checkOneShotSkill(actor, skill.Data, samurai))
			{
				var skillId = (eSamuraiSkill)skill.Data.ID;
				if (skillId != eSamuraiSkill.None && actor != null)
				{
					// The cutin key is built from the effect key. For example, effect_key 5 gives
					// "SAMURAI_SKILL_5". No cutin is requested without an actor or for the None
					// skill ID.
					var key = "SAMURAI_SKILL_" + effect_key;
					m_BattleCalc.BattleEffectBuffer.requestSamuraiSkillCutin(key, actor, skillId, cBattleEffectBuffer.eCutinType.Solo);
				}

				return false;
			}

			var status = this.calcBattleStatus(skill.Data);
			// On the lasting-status path, effect_key, actor and skill ID are handed to
			// addBattleStatusForSamurai instead of requesting a cutin here.
			m_BattleCalc.addBattleStatusForSamurai(samurai, status, effect_key, true, actor, (eSamuraiSkill)skill.Data.ID);

			return true;
		}

		/// <summary>
		/// リーダースキルの発動(敵に).
		/// </summary>
		/// <returns>結果.</returns>
		/// <param name="actor">戦闘中のサムライ.</param>
		/// <param name="skill">サムライスキル.</param>
		/// <param name="enemy">敵.</param>
		/// <param name="effect">演出.</param>
		public bool calcAddLeaderSkillForEnemy(cSamurai actor, cLeaderSkill skill, cEnemy enemy, bool effect = true)
		{
			if (!checkSkillTarget(skill.Data, enemy))
			{
				return false;
			}

			// For an enemy, checkOneShotSkill only classifies the skill through cBattleCalcCommon
			// and applies nothing. A one-shot leader skill therefore has no effect on an enemy.
			if (this.checkOneShotSkill(actor, skill.Data, enemy))
			{
				return false;
			}

			cBattleStatus cBStatus = this.calcBattleStatus(skill.Data);
			m_BattleCalc.addBattleStatusForEnemy(enemy, cBStatus, effect);

			return true;
		}

		/// <summary>
		/// サムライスキルの発動(敵に).
		/// </summary>
		/// <returns>結果.</returns>
		/// <param name="actor">戦闘中のサムライ.</param>
		/// <param name="skill">サムライスキル.</param>
		/// <param name="enemy">敵.</param>
		/// <param name="effect_key">演出キー.</param>
		public bool calcAddSamuraiSkillForEnemy(cSamurai actor, cSamuraiSkill skill, cEnemy enemy, int effect_key)
		{
			if (!checkSkillTarget(skill.Data, enemy))
			{
				return false;
			}

			// A one-shot samurai skill aimed at an enemy applies no effect here; only the solo
			// cutin is requested when there is an actor and a skill ID.
			if (this.checkOneShotSkill(actor, skill.Data, enemy))
			{
				var skillId = (eSamuraiSkill)skill.Data.ID;
				if (skillId != eSamuraiSkill.None && actor != null)
				{
					var key = "SAMURAI_SKILL_" + effect_key;
					m_BattleCalc.BattleEffectBuffer.requestSamuraiSkillCutin(key, actor, skillId, cBattleEffectBuffer.eCutinType.Solo);
				}

				return false;
			}

			var status = this.calcBattleStatus(skill.Data);
			// Argument order differs from the samurai variant: the effect flag comes before
			// effect_key.
			m_BattleCalc.addBattleStatusForEnemy(enemy, status, true, effect_key, actor, (eSamuraiSkill)skill.Data.ID);

			return true;
		}

		/// <summary>
		///  サムライスキル発動対象か.
		/// </summary>
		/// <param name="data">スキルデータ.</param>
		/// <param name="samurai">サムライ.</param>
		/// <returns>結果.</returns>
		public bool checkSkillTarget(cBaseSamuraiSkillData data, cSamurai samurai)
		{
			bool result = false;

			if (samurai == null)
			{
				return false;
			}

			// The shared target rule from cBattleCalcCommon must pass before the effect-specific
			// rules below.
			if (!cBattleCalcCommon.checkTargetSamurai(data, samurai))
			{
				return false;
			}

			// Boost effects require a matching weapon type or sex, and the cure, quick-action,
			// pursuit and recovery-down effects require the matching state. The listed effects,
			// and any effect not named, always target the samurai.
			switch (data.Effect)
			{
				case eSkillEffect.BoostSword:
					if (samurai.WeaponType == eWeaponType.Sword)
					{
						result = true;
					}
					break;

				case eSkillEffect.BoostAxe:
					if (samurai.WeaponType == eWeaponType.Axe)
					{
						result = true;
					}
					break;

				case eSkillEffect.BoostSpear:
					if (samurai.WeaponType == eWeaponType.Spear)
					{
						result = true;
					}
					break;

				case eSkillEffect.BoostBow:
					if (samurai.WeaponType == eWeaponType.Bow)
					{
						result = true;
					}
					break;

				case eSkillEffect.BoostGun:
					if (samurai.WeaponType == eWeaponType.Gun)
					{
						result = true;
					}
					break;

				case eSkillEffect.BoostStaff:
					if (samurai.WeaponType == eWeaponType.Staff)
					{
						result = true;
					}
					break;

				case eSkillEffect.BoostMen:
					if (samurai.Sex == eSex.Male)
					{
						result = true;
					}
					break;

				case eSkillEffect.BoostWomen:
					if (samurai.Sex == eSex.Female)
					{
						result = true;
					}
					break;

				case eSkillEffect.CureConfuse:
					// 魅了状態
					if (samurai.checkBattleStatus(eBattleStatus.Confuse))
					{
						result = true;
					}
					break;

				// QuickActionMyself targets the samurai only while it is waiting to act. Plain
				// QuickAction is not restricted here.
				case eSkillEffect.QuickActionMyself:
					// 味方全員スキルの場合は行動順変更時のみ
					if (m_BattleCalc.checkSamuraiWaitPerform(samurai))
					{
						result = true;
					}
					break;

				case eSkillEffect.ClearNegativeStatus:
					// 状態異常
					if (samurai.checkBattleStatusNegative())
					{
						result = true;
					}
					break;

				case eSkillEffect.KunoichiPursuit:
					// くノ一追撃
					if (m_BattleCalc.checkCallKunoichiPursuit())
					{
						result = true;
					}
					break;

				// RecoveryDown applies only to a samurai downed by the current action.
				case eSkillEffect.RecoveryDown:
					// 倒したとき(回復アイテム効果ダウン)
					if (m_BattleCalc.checkDownThisAction(samurai))
					{
						result = true;
					}
					break;

				case eSkillEffect.BoostPhysical:
				case eSkillEffect.BoostSamuraiSkillRate:
				case eSkillEffect.BattleRewardNumber:
				case eSkillEffect.BattleRewardBoostExp:
				case eSkillEffect.SuccessHit:
				case eSkillEffect.SuccessNegativeStatus:
				case eSkillEffect.AvoidPhysical:
				case eSkillEffect.AvoidMagic:
				case eSkillEffect.AvoidNegativeStatus:
				case eSkillEffect.BoostHealHP:
				case eSkillEffect.AddAllAttackCount:
				case eSkillEffect.LastmanStanding:
				case eSkillEffect.UnderMagicDamage:
				default:
					result = true;
					break;
			}
			return result;
		}

		/// <summary>
		///  サムライスキル発動対象か.
		/// </summary>
		/// <param name="data">スキルデータ.</param>
		/// <param name="enemy">敵.</param>
		/// <returns>結果.</returns>
		private bool checkSkillTarget(cBaseSamuraiSkillData data, cEnemy enemy)
		{
			// Enemy targets are limited to present, living enemies; the skill data plays no part.
			if (enemy == null)
			{
				return false;
			}

			if (enemy.IsDead)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 単発効果スキルの判定.
		/// </summary>
		/// <param name="data">サムライスキルデータ.</param>
		/// <param name="samurai">発動者.</param>
		/// <returns>結果.</returns>
		/// <remarks>True:単発効果スキル(発動済み).</remarks>
		private bool checkOneShotSkill(cSamurai actor, cBaseSamuraiSkillData data, cSamurai samurai)
		{
			// switch文側で個別処理しとかないと、checkIsOneShotSkillと重複しちゃったりするので
			switch (data.Effect)
			{
				// 味方
				case eSkillEffect.QuickAction:
				// Each listed effect is carried out at once, followed by the shared return true.
				// Any other effect returns false and is left to the caller as a lasting battle
				// status.
				case eSkillEffect.QuickActionMyself:
					// メイン側で行動順変更処理
					m_BattleCalc.quickActorTurn(samurai);
					// reSelectActor must follow quickActorTurn so the main scene picks the actor
					// from the new order.
					m_BattleMain.reSelectActor();
					break;

				case eSkillEffect.CureConfuse:
					m_BattleCalc.cureConfuse(samurai);
					break;

				case eSkillEffect.ClearNegativeStatus:
					m_BattleCalc.cureAllNegativeStatus(samurai);
					break;

				case eSkillEffect.AvoidPhysical:
					m_BattleCalc.avoidAttackOverride(samurai, eAttackType.Physical);
					break;

				case eSkillEffect.AvoidMagic:
					m_BattleCalc.avoidAttackOverride(samurai, eAttackType.Magic);
					break;

				case eSkillEffect.KunoichiPursuit:
					m_BattleCalc.forceKunoichiPursuit();
					break;

				case eSkillEffect.AvoidPhysicalAndMagic:
				case eSkillEffect.AvoidAgainstAction:
					m_BattleCalc.avoidAttackOverride(samurai);
					break;

				case eSkillEffect.AvoidNegativeStatus:
					m_BattleCalc.avoidNegativeStatusOverride(samurai);
					break;

				case eSkillEffect.AddAllAttackCount:
					// The skill's Param is passed as the amount for addAllAttackCount.
					m_BattleCalc.addAllAttackCount(data.Param);
					break;

				case eSkillEffect.LastmanStanding:
					// メイン側で処理(登場演出とか色々)
					m_BattleCalc.lastmanStandingDamageOverride(samurai);
					// After the damage override, DefeatedFlag is cleared on the main scene.
					m_BattleMain.DefeatedFlag = false;
					break;

				case eSkillEffect.UnderPhysicalDamage:
					// The damage-taken effects build a battle status from the same skill data that
					// calcAdd* would otherwise add as a lasting status.
					m_BattleCalc.underPhysicalDamage(samurai, this.calcBattleStatus(data));
					break;

				case eSkillEffect.UnderMagicDamage:
					m_BattleCalc.underMagicDamage(samurai, this.calcBattleStatus(data));
					break;

				case eSkillEffect.RecoveryDown:
					m_BattleCalc.recoveryDown(samurai, true);
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// 単発効果スキルの判定.
		/// </summary>
		/// <param name="data">サムライスキルデータ.</param>
		/// <param name="enemy">エネミー.</param>
		/// <returns>結果.</returns>
		/// <remarks>True:単発効果スキル(発動済み).</remarks>
		private bool checkOneShotSkill(cSamurai actor, cBaseSamuraiSkillData data, cEnemy enemy)
		{
			// Classification only: it reports whether the effect is one-shot without applying
			// anything to the enemy.
			if (!this.checkIsOneShotSkill(data))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		///  単発効果スキル判定.
		/// </summary>
		/// <param name="data">真スキルデータ.</param>
		/// <returns>結果.</returns>
		private bool checkIsOneShotSkill(cBaseSamuraiSkillData data)
		{
			return cBattleCalcCommon.checkIsOneShotSkill(data);
		}

		/// <summary>
		/// BStatus生成.
		/// </summary>
		/// <returns>パラメータ</returns>
		/// <param name="data">サムライスキルデータ.</param>
		private cBattleStatus calcBattleStatus(cBaseSamuraiSkillData data)
		{
			return cBattleCalcCommon.createBattleStatus(data);
		}

		/// <summary>
		///  リーダースキルの取得(発動順用).
		/// </summary>
		/// <param name="timing">タイミング.</param>
		/// <returns>データ.</returns>
		public sActivatedSkill getActivateLeaderSkill(eSkillTiming timing)
		{
			// Returns the first unclaimed leader entry whose timing matches. It raises Use, sets
			// Activated and writes the entry back before returning a copy, so repeated calls hand
			// out each matching entry once.
			for (int i=0; i < m_ActivatedSkill.Count; i++)
			{
				sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[i];

				if (skill.LeaderSkill == null)
				{
					continue;
				}
				if (!skill.Activated)
				{
					if (timing == skill.getLeaderSkillTiming())
					{
						skill.Use = skill.Use + 1;
						skill.Activated = true;
						m_ActivatedSkill[i] = skill;
						return skill;
					}
				}
			}

			// A default struct with null skills means nothing is left to claim. Callers test
			// LeaderSkill for null.
			return new sActivatedSkill();
		}

		/// <summary>
		///  サムライスキルの取得(発動順用).
		/// </summary>
		/// <param name="timing">タイミング.</param>
		/// <returns>リスト.</returns>
		public sActivatedSkill[] getActivateSamuraiSkill(eSkillTiming timing)
		{
			// The array is parallel to the list: slot i holds entry i if it was claimed now, or a
			// default struct with null SamuraiSkill otherwise.
			sActivatedSkill[] activeArray = new sActivatedSkill[m_ActivatedSkill.Count];

			for (int i=0; i < m_ActivatedSkill.Count; i++)
			{
				sActivatedSkill skill = this.getActivateSamuraiSkill(timing, i);
				activeArray[i] = skill;
			}

			return activeArray;
		}

		/// <summary>
		///  サムライスキルの取得(番号の情報の取得とスキルか否かの判定).
		/// </summary>
		/// <param name="timing">タイミング.</param>
		/// <param name="number">発動したスキルの番号.</param>
		/// <returns>データ.</returns>
		public sActivatedSkill getActivateSamuraiSkill(eSkillTiming timing, int number)
		{
			// number must be between 0 and Count-1, or the ArrayList indexer throws
			// ArgumentOutOfRangeException.
			sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[number];

			if (skill.SamuraiSkill == null)
			{
				return new sActivatedSkill();
			}

			// An entry is handed out once per registration. setActivatedSkill clears Activated
			// when the same skill is registered again.
			if (!skill.Activated)
			{
				if (timing == skill.getSamuraiSkillTiming())
				{
					skill.Use = skill.Use + 1;
					skill.Activated = true;
					m_ActivatedSkill[number] = skill;
					return skill;
				}
			}

			return new sActivatedSkill();
		}

		/// <summary>
		///  サムライスキル発動回数をリセットする.
		/// </summary>
		public void ResetSamuraiSkillUseCount()
		{
			// Only samurai-skill entries are reset. Leader-skill Use counts and all Activated
			// flags stay as they are.
			for (int i=0; i < m_ActivatedSkill.Count; i++)
			{
				sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[i];
				if (skill.SamuraiSkill == null)
				{
					continue;
				}

				skill.Use = 0;
				m_ActivatedSkill[i] = skill;
			}
		}
	}
}
