/*
 * Runs the multiplayer side of the battle scene. It plays the opening demo, keeps per-slot
 * kunoichi state (down flag, displayed and calculated HP, status list, attack count) in
 * m_MultiBattlePointStatus, and turns commands received through cBattleRemote into local playback.
 * Each command handler maps the sender and target IDs to slots, clears some statuses, and fills
 * m_BattleCalc from the server feedback through feedbackToBattleCalc. It then calls BlockReception
 * and starts a coroutine. Each coroutine builds its own cBattleCalc from m_BattleCalc, waits on
 * m_BattleDemoParallelChecker, plays the demo, and writes the server's results over the local
 * state before releasing the reservation. The player's reserved command (slot 0) ends either in
 * resetReservedCommand, which spends its cost, or in cancelReservedCommand, which does not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using Samurai.App.Common;
using Samurai.App.Field;
using Debug = Samurai.Debug;

namespace Samurai.App.Battle
{
	/// <summary>
	/// バトルのSceneを管理するクラス
	/// </summary>
	public partial class cSceneControllerBattleMain : aSceneController
	{
		#region バトル(マルチ)

		//-----------------------------------------------------------------
		// バトル開始デモを再生(マルチ)
		//-----------------------------------------------------------------
		IEnumerator executePlayBattleStart_coroutine()
		{
			// The same cache object is used to load the start demo and to release it once the chat
			// has been started.
			cFieldAssetCache cache = cFieldAssetCache.get();

			// The name is for the player's own unit (index 0); it is loaded before it is played so
			// the demo has its assets.
			string demo_name = m_BattleDemo.getBattleStartDemoName(0, false);	// 第0陣(自分の部隊)
			// Yields until the demo data has loaded, so battleStartDemo below never runs on
			// missing assets.
			yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demo_name));

			// The fade duration is set before FadeIn so that this fade uses the 0.25 value.
			GenericUI.SetFadeDuration(0.25f);
			GenericUI.FadeIn(0.0f);

			// バトル開始のデモを流す
			this.m_BattleDemo.battleStartDemo(demo_name, 0, null);

			// The loading indicator is hidden only after the start demo has been launched.
			GenericUI.ShowLoading(false);

			// The start voice and SE fire together with the battle-start UI, while the demo is
			// already running.
			playKunoichiVoice(Constants.KUNOICHI_VOICE_START_R, eKunoichi.None);
			// SE鳴らす
			SoundManager.PlaySE("Battle", "se433", false, string.Empty, string.Empty);

			// バトル開始表現
			this.m_UIMain.ShowBattleStart();

			// デモが終わるまで待つ
			yield return cGameManager.StartCoroutine(waitPlayDemoEndMulti_coroutine());
			// This flag is set only after the demo wait returns, so code that checks it does not
			// act during the opening demo.
			m_isStartBattleMulti = true;

			// バトルステータスのUIを表示
			this.m_UIMain.ShowCommand(true);

			// Asks for the attack-range display to be redrawn on a later update.
			this.m_isUpdateAttackRangeMulti = true;		// 攻撃範囲の表示更新

			//-----------------------------
			// チャット開始
			//-----------------------------
			cGameManager.StartCoroutine(m_UIMain.ChatManager.Execute());

			// デモアセットの解放
			cache.BattleDemo.release(false);
		}


		//-----------------------------------------------------------------
		// くノ一の情報を更新(マルチ)
		//-----------------------------------------------------------------
		public void setDownKunoichiMulti(int target, bool isDown)
		{
			// target is a slot index into m_MultiBattlePointStatus, not a client ID; no range
			// check is made.
			this.m_MultiBattlePointStatus[target].m_IsDown = isDown;
		}
		//-----------------------------------------------------------------
		// くノ一の情報を更新(マルチ)
		//-----------------------------------------------------------------
		public bool isDownKunoichiMulti(int target)
		{
			// Returns the flag stored by setDownKunoichiMulti for that slot.
			return this.m_MultiBattlePointStatus[target].m_IsDown;
		}
		//-----------------------------------------------------------------
		// 表示用のHPを更新(マルチ)
		//-----------------------------------------------------------------
		public void updateUIHPKunoichiMulti(int target, int hp)
		{
			// hp is an amount to subtract, not a new value: with m_HpDisp 500 and hp 120 the
			// display becomes 380, and a negative hp raises it.
			this.m_MultiBattlePointStatus[target].m_HpDisp -= hp;
			// The order item may be null, in which case only the stored value changes.
			cPrefabControllerBattleUIOrderItem data = this.m_UIMain.GetSamuraiTeamOrder(target);
			if(data != null)
			{
				
				data.Kunoichi_HP = this.m_MultiBattlePointStatus[target].m_HpDisp;
			}
			// Only slot 0, the local player's own kunoichi, copies its displayed HP into
			// MultiplayFieldData; each step of the chain is null-checked first.
			if(target == 0)
			{
				cGameManager gameManager = cGameManager.GetInstance();
				if(gameManager != null)
				{
					cGameParamManager paramManager = gameManager.ParamManager;
					if(paramManager != null)
					{
						if(paramManager.MultiplayFieldData != null)
						{
							paramManager.MultiplayFieldData.hp = this.m_MultiBattlePointStatus[target].m_HpDisp;
						}
					}
				}
			}
		}
		//-----------------------------------------------------------------
		// くノ一の情報を取得(マルチ)
		//-----------------------------------------------------------------
		public cKunoichiData getKunoichiDataMulti(int index)
		{
			// Unused slots give null instead of looking up data.
			if(!this.m_MultiBattlePointStatus[index].m_IsUsed)
			{
				return null;
			}
			// The kunoichi ID stored in the slot is resolved through the game parameter manager.
			return this.m_GameParamManager.getKunoichiData(m_MultiBattlePointStatus[index].m_Kunoichi);
		}
		//-----------------------------------------------------------------
		// くノ一の状態を追加(マルチ)
		//-----------------------------------------------------------------
		public void addBattleStatusKunoichiMulti(int index, cBattleStatus status)
		{
			// A null status or an unused slot leaves the list unchanged.
			if(status == null)
			{
				return;
			}

			if(!this.m_MultiBattlePointStatus[index].m_IsUsed)
			{
				return;
			}

			// バトルステータスの追加処理
			int pos = -1;
			// Linear search by Name. Entries that are not cBattleStatus are skipped, and the first
			// entry with a matching name is replaced, so adding a status twice through this method
			// keeps one entry.
			for(int i = 0; i < this.m_MultiBattlePointStatus[index].m_Status.Count; ++i)
			{
				cBattleStatus battle_status = this.m_MultiBattlePointStatus[index].m_Status[i] as cBattleStatus;
				if(battle_status == null)
				{
					continue;
				}

				// 同じ名前のステータスがあるなら、上書き
				if(battle_status.Name == status.Name)
				{
					pos = i;
					break;
				}
			}
			if(pos >= 0)
			{
				this.m_MultiBattlePointStatus[index].m_Status[pos] = status;
			}
			else
			{
				this.m_MultiBattlePointStatus[index].m_Status.Add(status);
			}

			// 攻撃者側の場合はアイコンの表示更新
			if(index == 0)
			{
				// For slot 0 the command UI is refreshed so its icons show the new status.
				this.m_UIMain.SetKunoichiCommandMulti(this.m_Player.Kunoichi);

				// 状態異常にかかった場合、予約してある技を解除してください
				if(m_isReserveCommandMulti)
				{
					// The reserved command's data is fetched only to compare its AttackType with
					// the ban statuses below.
					cCommandActionData comActD = cGameManager.GetInstance().ParamManager.getCommandActionData(m_ReserveCommandDataMulti.ID);

					// Incapacitate, Confuse and Angry always cancel the reservation. Ban_Physical
					// cancels it only for a physical command, and Ban_Magic only for a magic one.
					if (status.ID == eBattleStatus.Incapacitate
						|| status.ID == eBattleStatus.Confuse
						|| status.ID == eBattleStatus.Angry
						|| ((status.ID == eBattleStatus.Ban_Physical) && (comActD.AttackType == eAttackType.Physical))	// 物理禁止
						|| ((status.ID == eBattleStatus.Ban_Magic) && (comActD.AttackType == eAttackType.Magic)))		// 術禁止
					{
						cancelReservedCommand();
					}
				}
			}
		}
		
		//-----------------------------------------------------------------
		// バトル計算情報の更新(マルチ)
		//-----------------------------------------------------------------
		private void feedbackToBattleCalcForPlayer(cBattleRemote.cCommand command, int target_id, eAttackRange range, int executor_id)
		{
			// 指定のままの仲間にかかるか分からない
			// 指定したもの以外に全体攻撃以外の場合はどこに行くのか分からない
			bool[] feed_flag = new bool[5];
			// Support hits are collected per slot and passed to FeedbackSupportHit once, after the
			// loop.
			bool[] support_feed_flag = new bool[5];

			// Up to five feedback entries are read; disabled entries are ignored.
			for(int i=0; i<5; ++i)
			{
				if(!command.m_Feedback.m_Enable[i])
				{
					continue;
				}

				int index;
				// For Myself every enabled entry maps to the executor, so with the duplicate check
				// below only the first enabled entry takes effect.
				if(range == eAttackRange.Myself)
				{
					index = executor_id;
				}
				else
				{
					// For other ranges the entry's client ID is mapped to a slot; unknown IDs give
					// a negative index and are skipped.
					index = getBattlePointStatusIndexFromClientID(command.m_Feedback.m_Target[i]);
				}

				if(index < 0)
				{
					continue;
				}

				// If two entries resolve to the same slot, the first one wins.
				if(feed_flag[index])
				{
					continue;
				}

				this.m_BattleCalc.Hit[index] = command.m_Feedback.m_Hit[i];
				this.m_BattleCalc.ElementCritical[index] = command.m_Feedback.m_ElementCritical[i];
				this.m_BattleCalc.Critical[index] = command.m_Feedback.m_Critical[i];
				support_feed_flag[index] = command.m_Feedback.m_SupportHit[i];
				// On a counter the damage goes to the acting enemy. InterruptDamage is that
				// enemy's HP minus the feedback value.
				if(command.m_Feedback.m_Counter)
				{
					int eidx = getBattlePointStatusIndexForEnemy(executor_id);
					m_BattleCalc.InterruptDamage = m_BattleCalc.Enemy[eidx].HP - command.m_Feedback.m_Damage[i];
				}
				else if(this.m_BattleCalc.Hit[index])
				{
					// m_Damage holds the HP after the hit: with m_HpCalc 800 and feedback 650,
					// Damage is 150 and m_HpCalc becomes 650.
					m_BattleCalc.Damage[index] = m_MultiBattlePointStatus[index].m_HpCalc - command.m_Feedback.m_Damage[i];
					m_MultiBattlePointStatus[index].m_HpCalc = command.m_Feedback.m_Damage[i];
				}
				else
				{
					// A miss records zero damage and leaves m_HpCalc unchanged.
					m_BattleCalc.Damage[index] = 0;
				}

				feed_flag[index] = true;
			}

			m_BattleCalc.FeedbackSupportHit(support_feed_flag);

			// TargetIndex comes from the target client ID and can be negative; callers check for
			// this after feedbackToBattleCalc.
			m_BattleCalc.TargetIndex = getBattlePointStatusIndexFromClientID(target_id);
		}
		//-----------------------------------------------------------------
		// バトル計算情報の更新(マルチ)
		//-----------------------------------------------------------------
		private void feedbackToBattleCalcForEnemy(cBattleRemote.cCommand command, int target_id, eAttackRange range)
		{
			// 指定のままの仲間にかかるか分からない
			// 指定したもの以外に全体攻撃以外の場合はどこに行くのか分からない
			bool[] feed_flag = new bool[5];
			// Same per-slot support-hit collection as the player version, but indexed by enemy
			// slot.
			bool[] support_feed_flag = new bool[5];

			for(int i=0; i<5; ++i)
			{
				if(!command.m_Feedback.m_Enable[i])
				{
					continue;
				}

				// Entry targets are mapped to enemy slots here, rather than to player slots.
				int index = getBattlePointStatusIndexForEnemy(command.m_Feedback.m_Target[i]);
				if(index < 0)
				{
					continue;
				}

				if(feed_flag[index])
				{
					continue;
				}

				// Slots whose enemy object is null are skipped, so defeated or absent enemies get
				// no hit data.
				if(m_BattleCalc.Enemy[index] == null)
				{
					continue;
				}

				this.m_BattleCalc.Hit[index] = command.m_Feedback.m_Hit[i];
				this.m_BattleCalc.ElementCritical[index] = command.m_Feedback.m_ElementCritical[i];
				this.m_BattleCalc.Critical[index] = command.m_Feedback.m_Critical[i];
				support_feed_flag[index] = command.m_Feedback.m_SupportHit[i];
				if(this.m_BattleCalc.Hit[index])
				{
					// Same HP-after arithmetic as for players: previous m_HpCalc minus the
					// reported HP gives the damage, then the reported HP is stored.
					m_BattleCalc.Damage[index] = m_MultiBattlePointStatusEnemy[index].m_HpCalc - command.m_Feedback.m_Damage[i];
					m_MultiBattlePointStatusEnemy[index].m_HpCalc = command.m_Feedback.m_Damage[i];
				}
				else
				{
					m_BattleCalc.Damage[index] = 0;
				}

				feed_flag[index] = true;

				// When at least one entry is applied, target_id ends up as the slot of the last
				// applied entry, and TargetIndex below is resolved from that value. Otherwise the
				// caller's target_id is used.
				target_id = index;
			}

			m_BattleCalc.FeedbackSupportHit(support_feed_flag);

			m_BattleCalc.TargetIndex = getBattlePointStatusIndexForEnemy(target_id);
		}

		//-----------------------------------------------------------------
		// バトル計算情報の更新(マルチ) 統合
		//-----------------------------------------------------------------
		private void feedbackToBattleCalc(cBattleRemote.cCommand command, int target_id, int executor_id)
		{
			// 振るまい側
			bool isPlayer;
			eAttackRange range;
			eBattleStatus add_state;
			int add_state_param;
			int add_state_turn;
			string action_name;
			// Command action data takes precedence over enemy action data. With neither set,
			// m_BattleCalc is left as it is.
			if (m_BattleCalc.CommandActionData != null)
			{
				cCommandActionData data = m_BattleCalc.CommandActionData;
				range = data.Range;
				isPlayer = true;
				add_state = data.AddStatus;
				add_state_param = data.AddStatusParam;
				add_state_turn = data.AddStatusTurn;
				action_name = data.Name;
			}
			else if (m_BattleCalc.EnemyActionData != null)
			{
				cEnemyActionData data = m_BattleCalc.EnemyActionData;
				range = data.Range;
				isPlayer = false;
				add_state = data.AddStatus;
				add_state_param = data.AddStatusParam;
				add_state_turn = data.AddStatusTurn;
				action_name = data.Name;
			}
			else
			{
				return;
			}
			
			//-----------------------------
			// 反動の追加
			//-----------------------------
			cBattleStatus reaction_status = null;
			// A reaction status is built only when the action adds one. BattleStatus is cleared
			// every time, so it holds at most the current action's reaction before
			// calcStatusAction runs.
			if (add_state != eBattleStatus.None)
			{
				reaction_status = new cBattleStatus(add_state, add_state_param, add_state_turn, action_name, false, eElement.None, eSex.None, false, false, false, eTimingSkillEffectEnd.None);
			}
			this.m_BattleCalc.BattleStatus.Clear();
			if (reaction_status != null)
			{
				this.m_BattleCalc.BattleStatus.Add(reaction_status);
			}
			this.m_BattleCalc.calcStatusAction();

			
			// The range and the acting side decide which side's slots receive the feedback. Range
			// values not listed here apply no hit feedback.
			switch (range)
			{
				case eAttackRange.EnemySingle:
				case eAttackRange.EnemyAll:
					if (isPlayer)
					{
						// プレイヤー→敵
						feedbackToBattleCalcForEnemy(command, target_id, range);

						// Poison on the executor is computed from the executor's HP after the
						// action, as reported by the server.
						if (command.m_Feedback.m_Poison) 
						{ 
							m_MultiBattlePointStatus[this.m_BattleCalc.ActorIndex].calcPoisonDamage(command.m_Feedback.m_AfterHPExecutor); 
						}
					}
					else
					{
						// Mob→プレイヤー
						feedbackToBattleCalcForPlayer(command, target_id, range, executor_id);
					}
					break;

				case eAttackRange.PartySingle:
				case eAttackRange.PartyAll:
				case eAttackRange.Myself:
					if (isPlayer)
					{
						// プレイヤー→プレイヤー
						feedbackToBattleCalcForPlayer(command, target_id, range, executor_id);

						if (command.m_Feedback.m_Poison) 
						{ 
							m_MultiBattlePointStatus[this.m_BattleCalc.ActorIndex].calcPoisonDamage(command.m_Feedback.m_AfterHPExecutor); 
						}
					}
					else
					{
						// Mob→Mob
						feedbackToBattleCalcForEnemy(command, target_id, range);
					}
					break;
			}
		}
		//-----------------------------------------------------------------
		// くノ一の攻撃を再生(マルチ)
		//-----------------------------------------------------------------
		private void executePlayKunoichiAttack(cBattleRemote.cCommand command)
		{
			// m_Int is logged as the action ID, and m_Feedback's text form is included.
			Debug.LogInfo(eTTY.Battle, string.Format("MultiBattle : Received [{0}]: {1} - {2}", command.m_Command.ToString(), ((eCommandAction)command.m_Int).ToString(), command.m_Feedback.ToString()));
			
			// m_Int2 is the executor's client ID and m_Int3 the target enemy's. If either does not
			// resolve to a slot, the command is dropped before any state changes.
			int executor = getBattlePointStatusIndexFromClientID(command.m_Int2);
			if(executor < 0)
			{
				return;
			}
			int target = getBattlePointStatusIndexForEnemy(command.m_Int3);
			if(target < 0)
			{
				return;
			}

			// 状態異常となる条件を満たしていた場合は解除する
			clearBattleStatusPlayer(executor, eBattleStatus.Incapacitate);
			// An attack lifts Incapacitate and Ban_Physical from the attacker; Ban_Magic is left
			// in place.
			clearBattleStatusPlayer(executor, eBattleStatus.Ban_Physical);
			// ダウン状態だった場合は解除する
			if(isDownKunoichiMulti(executor))
			{
				this.setDownKunoichiMulti(executor, false);
				// The down pose is reset in the demo together with the flag.
				this.m_BattleDemo.resetDownSamurai(executor);
			}

			// ロックオンが敵でない又はロックオンが倒れている場合
			if ((executor == 0 && target == m_UIMain.TargetEnemyIndex) || (BattleDemo.Enemy[m_UIMain.TargetEnemyIndex] == null))
			{
				// The target mark moves when the locked enemy is gone, or when the local player
				// attacks the enemy that is already locked.
				this.m_UIMain.changeIndexTargetMark(target);
			}

			this.m_BattleCalc.ActorSide = eActorSide.Player;
			// Basic attacks always use the No666 action data rather than an ID from the command.
			this.m_BattleCalc.CommandActionData = cGameManager.GetInstance().ParamManager.getCommandActionData(eCommandAction.No666);	// 主人公専用のアクションIDを見る
			this.m_BattleCalc.ActorIndex = executor;
			this.m_BattleCalc.TargetIndex = target;

			// くノ一なら気を更新してもらう
			if(executor == 0)
			{
				// Chakra tracking is set only when the attacker is the local player.
				m_BattleCalc.ChakraKunoichiMulti = this.m_Player.Kunoichi.ID;
			}
			feedbackToBattleCalc(command, command.m_Int3, executor);
			// If no target slot was resolved, the method stops before counting the attack,
			// blocking reception or starting playback.
			if(this.m_BattleCalc.TargetIndex < 0)
			{
				return;
			}
			// The count is kept per actor slot. Once it exceeds 3 (for example on the fourth
			// counted attack), the player's reservation is cancelled, which zeroes slot 0's count.
			m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_AttackCnt++;
			if(m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_AttackCnt > 3)
			{
				cancelReservedCommand();
			}

			// Reception is blocked before the coroutine starts; the coroutine clears
			// m_IsBlockReception once the demo is loaded, or when the command is cancelled.
			BlockReception();
			// The executor's kunoichi ID selects the demo to play.
			cGameManager.StartCoroutine(executePlayKunoichiAttack_coroutine(command, m_MultiBattlePointStatus[executor].m_Kunoichi));
		}
		//-----------------------------------------------------------------
		// くノ一の攻撃を再生(マルチ)
		//-----------------------------------------------------------------
		IEnumerator executePlayKunoichiAttack_coroutine(cBattleRemote.cCommand command, eKunoichi kunoichi, bool isMyCommand = false, bool isCountAction = true)
		{
			// 同時進行のリソースロック
			cBattleCalc BC = new cBattleCalc(m_BattleCalc);
			// From here on the coroutine works on BC, built from m_BattleCalc at start, so later
			// commands can refill m_BattleCalc. ReservePlay yields until the checker lets this
			// playback proceed.
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlay(BC));

			// If the demo's characters are no longer present, the else branch cancels instead of
			// playing.
			if (checkExistCharactersInDemo(BC))
			{
				cFieldAssetCache cache = cFieldAssetCache.get();
				string demo_name = m_BattleDemo.getAttackKunoichiNameMulti(kunoichi);
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demo_name));

				// Reception opens again before this demo plays, so the next command can arrive
				// while it runs.
				m_IsBlockReception = false;

				m_BattleDemo.attackKunoichiMulti(kunoichi, BC);
				// Polls once per frame until the demo reports its end.
				while (!m_BattleDemo.battleDemoIsEnd())
				{
					yield return null;
				}

				// Damage and other results are applied only after the demo has finished.
				BC.actionFeedback();
				if (command.m_Feedback.m_Poison) { BC.calcAndShowPoisonDamageKunoichi(m_MultiBattlePointStatus[BC.ActorIndex].m_PoisonDamage, BC.ActorIndex, false); }
				BC.ActionFeedbackShowChakraGet();

				// サーバの情報を自分の情報に置き換える
				m_MultiBattlePointStatus[BC.ActorIndex].m_Status = command.m_Feedback.m_ExecutorBattleStatus;
				// After the executor's status list has been replaced with the server's, the order
				// item shows the new list.
				cPrefabControllerBattleUIOrderItem order = this.m_UIMain.GetSamuraiTeamOrder(BC.ActorIndex);
				order.SetKunoichiStatus(m_MultiBattlePointStatus[BC.ActorIndex].m_Status);
				if (BC.ActorIndex == 0)
				{
					// For slot 0 the player's kunoichi also gets the server status list.
					this.m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus[0].m_Status;
				}

				// 状態異常の情報を上書き
				for (int i = 0; i < command.m_Feedback.m_BattleStatus.Count; ++i)
				{
					// m_Target is read at the same index i as m_BattleStatus; entries with no
					// enemy slot or a null enemy are skipped.
					int target_idx = getBattlePointStatusIndexForEnemy(command.m_Feedback.m_Target[i]);
					if (target_idx < 0) { continue; }

					if (BC.Enemy[target_idx] != null)
					{
						BC.Enemy[target_idx].BattleStatus = (System.Collections.ArrayList)command.m_Feedback.m_BattleStatus[i];
					}
				}
				// isCountAction is false when this coroutine stands in for a Typical command, and
				// the command UI refresh is then skipped.
				if (isCountAction)
				{
					this.m_UIMain.SetKunoichiCommandMulti(this.m_Player.Kunoichi);
				}
				this.m_isUpdateAttackRangeMulti = true;		// 攻撃範囲の表示更新
				if (isMyCommand)
					resetReservedCommand();
			}
			else
			{
				// SceneControllerにより自爆処理する
				if (isMyCommand)
				{ cancelReservedCommand(); }
				// The cancel path still reopens reception so later commands are not stuck.
				Debug.Log(eTTY.Battle, string.Format("Command Canceled : {0}", command.m_Command.ToString()));

				m_IsBlockReception = false;
			}

			// The reservation is released on both paths, after all feedback has been applied.
			this.m_BattleDemoParallelChecker.ReleasePlay(BC);
		}
		//-----------------------------------------------------------------
		// くノ一の技を予約リセット
		//-----------------------------------------------------------------
		void resetReservedCommand()
		{
			// The reservation flag is cleared before the cost of the reserved command is spent.
			m_isReserveCommandMulti = false;
			this.UseCommandActionCost(m_ReserveCommandIndexMulti, m_ReserveCommandDataMulti);
			// 次の技を更新
			m_UIMain.SetKunoichiCommandMulti(m_Player.Kunoichi);
			cPrefabControllerBattleUIOrderItem order = this.m_UIMain.GetSamuraiTeamOrder(0);
			// The order item for slot 0 redraws its chakra after the cost has been taken.
			order.updateChakraKunoichi();
			// Resetting zeroes slot 0's attack count, the count checked in
			// executePlayKunoichiAttack.
			m_MultiBattlePointStatus[0].m_AttackCnt = 0;
		}

		//-----------------------------------------------------------------
		// くノ一の技をキャンセル
		//-----------------------------------------------------------------
		void cancelReservedCommand()
		{
			// Unlike resetReservedCommand, no cost is spent and the next-command indicator is
			// hidden.
			m_isReserveCommandMulti = false;
			// 次の技を更新
			m_UIMain.SetKunoichiCommandMulti(m_Player.Kunoichi);
			cPrefabControllerBattleUIOrderItem order = this.m_UIMain.GetSamuraiTeamOrder(0);
			order.updateChakraKunoichi();
			m_UIMain.hideMultiNext();
			// Cancelling also zeroes slot 0's attack count.
			m_MultiBattlePointStatus[0].m_AttackCnt = 0;
		}

		//-----------------------------------------------------------------
		// 侍の技を再生(マルチ)
		//-----------------------------------------------------------------
		private void executePlaySamuraiCommand(cBattleRemote.cCommand command)
		{
			// For this command m_Int4 carries the samurai ID, and it is logged with the action ID.
			Debug.LogInfo(eTTY.Battle, string.Format("MultiBattle : Received [{0}]: {1} {2}", command.m_Command.ToString(), ((eCommandAction)command.m_Int).ToString(), ((eSamurai)command.m_Int4).ToString()));
			
			// Commands from unknown client IDs are dropped.
			int index = getBattlePointStatusIndexFromClientID(command.m_Int2);
			if(index < 0)
			{
				return;
			}
			// The action ID comes from m_Int; its data decides both the statuses to clear and the
			// coroutine to use.
			cCommandActionData data = cGameManager.GetInstance().ParamManager.getCommandActionData((eCommandAction)command.m_Int);

			// Action No735 skips all status clearing. Other actions lift Incapacitate, and lift a
			// ban only when the action itself adds that same ban.
			if (data.ID != eCommandAction.No735)
			{
				// 状態異常となる条件を満たしていた場合は解除する
				clearBattleStatusPlayer(index, eBattleStatus.Incapacitate);
				switch (data.AddStatus)
				{
					case eBattleStatus.Ban_Physical:
						clearBattleStatusPlayer(index, eBattleStatus.Ban_Physical);
						break;

					case eBattleStatus.Ban_Magic:
						clearBattleStatusPlayer(index, eBattleStatus.Ban_Magic);
						break;
				}
			}

			// ダウン状態だった場合は解除する
			if(isDownKunoichiMulti(index))
			{
				this.setDownKunoichiMulti(index, false);
				// The down state is cleared for every action, including No735.
				this.m_BattleDemo.resetDownSamurai(index);
			}

			this.m_BattleCalc.ActorSide = eActorSide.Player;
			this.m_BattleCalc.CommandActionData = data;
			this.m_BattleCalc.ActorIndex = index;

			// The command counts as the player's own reservation only when one is pending, its ID
			// equals m_Int, and the sender is slot 0.
			bool isMyCommand = m_isReserveCommandMulti && ((int)m_ReserveCommandDataMulti.ID == command.m_Int) && (index == 0);

			feedbackToBattleCalc(command, command.m_Int3, index);
			// An unresolved target cancels the player's own reservation and returns before
			// reception is blocked.
			if(this.m_BattleCalc.TargetIndex < 0)
			{
				if(isMyCommand)
					cancelReservedCommand();
				return;
			}
			if(command.m_Feedback.m_Poison) 
			{ 
				m_MultiBattlePointStatus[this.m_BattleCalc.ActorIndex].calcPoisonDamage(command.m_Feedback.m_AfterHPExecutor); 
			}

			// Reception is blocked before any playback coroutine starts.
			BlockReception();
			// Typical and Typical2 play the Ougi coroutine unless a continue or escape prompt is
			// showing; then they fall back to the kunoichi attack with isCountAction false.
			// Physical2 plays the hard attack, and every other icon plays the default demo.
			switch(m_BattleCalc.CommandActionData.Icon)
			{
				case eCommandActionIcon.Typical:
				case eCommandActionIcon.Typical2:
					if (!m_isShowContinueMulti && !m_isShowEscapeMulti)
					{
						cGameManager.StartCoroutine(executePlaySamuraiCommand_coroutineOugi(command, m_MultiBattlePointStatus[index].m_Kunoichi, isMyCommand));
					}
					else
					{
						cGameManager.StartCoroutine(executePlayKunoichiAttack_coroutine(command, m_MultiBattlePointStatus[index].m_Kunoichi, isMyCommand, false));
					}
					break;
				case eCommandActionIcon.Physical2:
					cGameManager.StartCoroutine(executePlaySamuraiCommand_coroutineHardAttack(command, m_MultiBattlePointStatus[index].m_Kunoichi, isMyCommand));
					break;
				default:
					cGameManager.StartCoroutine(executePlaySamuraiCommand_coroutineDefault(command, isMyCommand));
					break;
			}
			
			// Only the local player's commands are checked for mobile items.
			if(index == 0)
			{
				cGameManager gameManager = cGameManager.GetInstance();
				if(gameManager != null)
				{
					// When the action maps to a mobile item, it is recorded as used in
					// MultiplayFieldData.
					eMobileItem mobile_item = cMobileItemData.getMobileItemFromCommandAction((eCommandAction)command.m_Int);
					if(mobile_item != eMobileItem.None)
					{
						cGameParamManager paramManager = gameManager.ParamManager;
						if(paramManager.MultiplayFieldData != null)
						{
							paramManager.MultiplayFieldData.AddUsedItem(eItemCategory.Mobile, (uint)mobile_item);
						}
					}
				}
			}
		}
		//-----------------------------------------------------------------
		// 侍の技を再生(マルチ)
		//-----------------------------------------------------------------
		IEnumerator executePlaySamuraiCommand_coroutineHardAttack(cBattleRemote.cCommand command, eKunoichi kunoichi, bool isMyCommand = false)
		{
			// 同時進行のリソースロック
			cBattleCalc BC = new cBattleCalc(m_BattleCalc);
			// As in the other coroutines, BC is built first and playback waits for the parallel
			// checker.
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlay(BC));

			if (checkExistCharactersInDemo(BC))
			{
				// m_Int6 carries the samurai skill and m_Int4 the samurai. The skill cut-in plays
				// only when a skill is set.
				eSamuraiSkill skill = (eSamuraiSkill)command.m_Int6;
				eSamurai samuraiId = (eSamurai)command.m_Int4;
				if (skill != eSamuraiSkill.None)
				{
					int index = BC.ActorIndex;
					cMultiBattlePointStatus status = this.m_MultiBattlePointStatus[index];
					yield return cGameManager.StartCoroutine(status.loadSkillCutInResource(skill, samuraiId));
					yield return cGameManager.StartCoroutine(status.playSkillcutIn(index));
					// The skill cut-in resource is released before the attack demo is loaded.
					status.releaseSkillCutInResource();
				}
				cFieldAssetCache cache = cFieldAssetCache.get();
				string demo_name = this.m_BattleDemo.getAttackHardKunoichiNameMulti(kunoichi);
				// The hard-attack demo name depends on the kunoichi, not on the action ID.
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demo_name));

				Debug.Log(eTTY.Battle, "Play SE se486");
				// SE鳴らす
				SoundManager.PlaySE("Battle", "se486", false, string.Empty, string.Empty);

				{
					int index = BC.ActorIndex;
					{
						cMultiBattlePointStatus status = this.m_MultiBattlePointStatus[index];
						// The command cut-in shows the action's name and is awaited before the
						// demo starts.
						yield return cGameManager.StartCoroutine(status.playSamuraiCommandCutIn(index, BC.CommandActionData.Name));
					}
				}

				this.m_BattleDemo.attackHardKunoichiMulti(kunoichi, BC);
				while (!this.m_BattleDemo.battleDemoIsEnd())
				{
					yield return null;
				}
				// finalizePlayDemoMulti runs after the demo ends and before feedback is applied.
				finalizePlayDemoMulti();

				BC.actionFeedback();
				if (command.m_Feedback.m_Poison) { BC.calcAndShowPoisonDamageKunoichi(m_MultiBattlePointStatus[BC.ActorIndex].m_PoisonDamage, BC.ActorIndex, false); }

				// サーバの情報を自分の情報に置き換える
				m_MultiBattlePointStatus[BC.ActorIndex].m_Status = command.m_Feedback.m_ExecutorBattleStatus;
				cPrefabControllerBattleUIOrderItem order = this.m_UIMain.GetSamuraiTeamOrder(BC.ActorIndex);
				order.SetKunoichiStatus(m_MultiBattlePointStatus[BC.ActorIndex].m_Status);
				if (BC.ActorIndex == 0)
				{
					this.m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus[0].m_Status;
				}

				// 状態異常の情報を上書き
				for (int i = 0; i < command.m_Feedback.m_BattleStatus.Count; ++i)
				{
					int target_idx = getBattlePointStatusIndexForEnemy(command.m_Feedback.m_Target[i]);
					if (target_idx < 0) { continue; }

					if (BC.Enemy[target_idx] != null)
					{
						BC.Enemy[target_idx].BattleStatus = (System.Collections.ArrayList)command.m_Feedback.m_BattleStatus[i];
					}
				}
				// The player's reservation is settled, with its cost spent, only after the
				// feedback has been applied.
				if (isMyCommand)
					resetReservedCommand();
				this.m_isUpdateAttackRangeMulti = true;		// 攻撃範囲の表示更新
				this.showUIMulti();

				// The demo data is released after the UI has been shown again.
				cache.BattleDemo.release(true);
			}
			else
			{
				// SceneControllerにより自爆処理する
				if (isMyCommand)
				{ cancelReservedCommand(); }
				Debug.Log(eTTY.Battle, string.Format("Command Canceled : {0}", command.m_Command.ToString()));

				m_IsBlockReception = false;
			}

			// Released on both paths, as in the other coroutines.
			this.m_BattleDemoParallelChecker.ReleasePlay(BC);
		}

		//-----------------------------------------------------------------
		// 侍の技を再生(マルチ)
		//-----------------------------------------------------------------
		private IEnumerator executePlaySamuraiCommand_coroutineDefault(cBattleRemote.cCommand command, bool isMyCommand = false)
		{
			// 同時進行のリソースロック
			cBattleCalc BC = new cBattleCalc(m_BattleCalc);
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlay(BC));

			if (checkExistCharactersInDemo(BC))
			{
				eSamuraiSkill skill = (eSamuraiSkill)command.m_Int6;
				eSamurai samuraiId = (eSamurai)command.m_Int4;
				if (skill != eSamuraiSkill.None)
				{
					int index = BC.ActorIndex;
					cMultiBattlePointStatus status = this.m_MultiBattlePointStatus[index];
					yield return cGameManager.StartCoroutine(status.loadSkillCutInResource(skill, samuraiId));
					yield return cGameManager.StartCoroutine(status.playSkillcutIn(index));
					status.releaseSkillCutInResource();
				}
				cFieldAssetCache cache = cFieldAssetCache.get();
				eCommandAction actionId = (eCommandAction)command.m_Int;
				// Unlike the hard attack, the demo here is chosen by the action ID.
				string demo_name = this.m_BattleDemo.getBattleDemoDecisionNameMultiPlayer(actionId);
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demo_name));

				SoundManager.PlaySE("Battle", "se486", false, string.Empty, string.Empty);

				{
					int index = BC.ActorIndex;
					{
						cMultiBattlePointStatus status = this.m_MultiBattlePointStatus[index];
						yield return cGameManager.StartCoroutine(status.playSamuraiCommandCutIn(index, BC.CommandActionData.Name));
					}
				}

				// The same action ID that picked the demo name is passed in, along with BC.
				this.m_BattleDemo.battleDemoDecisionMultiPlayer((eCommandAction)command.m_Int, BC);
				while (!this.m_BattleDemo.battleDemoIsEnd())
				{
					yield return null;
				}
				finalizePlayDemoMulti();

				BC.actionFeedback();
				if (command.m_Feedback.m_Poison) { BC.calcAndShowPoisonDamageKunoichi(m_MultiBattlePointStatus[BC.ActorIndex].m_PoisonDamage, BC.ActorIndex, false); }
				// The status overwrite is passed to UpdateBattleStatus with BC and the command,
				// instead of being written out inline.
				UpdateBattleStatus(true, BC, command);
				if (isMyCommand)
					resetReservedCommand();
				this.m_isUpdateAttackRangeMulti = true;		// 攻撃範囲の表示更新
				this.showUIMulti();

				// Release happens only on the played path; the cancel path loaded no demo.
				cache.BattleDemo.release(true);
			}
			else
			{
				// SceneControllerにより自爆処理する
				if (isMyCommand)
				{ cancelReservedCommand(); }
				Debug.Log(eTTY.Battle, string.Format("Command Canceled : {0}", command.m_Command.ToString()));

				m_IsBlockReception = false;
			}

			// ReleasePlay runs last so the next reserved playback can start.
			this.m_BattleDemoParallelChecker.ReleasePlay(BC);
		}

		#endregion

	}
}
