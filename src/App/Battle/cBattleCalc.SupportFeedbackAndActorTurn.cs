/*
 * Applies the outcome of battle actions: interrupt damage on enemies, support statuses landing on
 * samurai or enemies, kunoichi pursuit, all-attack and command effects, burst flags, and moves
 * within the turn order. The feedback methods read state that the calculation step left in shared
 * fields (m_ActorIndex, m_TargetIndex, m_InterruptDamage, the parallel m_BattleStatus and
 * m_SupportHitArray lists, m_KunoichiPursuit, m_MPGain and m_MPElement). They then change HP or
 * statuses and refresh the matching UI status and order items. The turn-order helpers move one
 * actor id inside m_ActorTurnArray, where party ids come first and enemy ids are offset by the
 * party size. Positions before m_ActorTurn count as already acted, and each move is mirrored to
 * the UI with SetActorOrder.
 */
using UnityEngine;

using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// バトル時の計算に関する処理の集合体
	/// </summary>
	public partial class cBattleCalc : Samurai.ThreeD.aBattleCalcBase
	{
		/// ------------------------------------------------------------------------------------------
		//
		#region BattleCalc

		#region ActionFeedbackInterrput

		/// <summary>
		/// 敵を攻撃した時の演出を再生する際に攻撃が割り込みだとダメージだけ表示する
		/// </summary>
		private bool actionFeedbackEnemyAttackedInterrupt()
		{
			// Here m_ActorIndex is the enemy being hit, and m_TargetIndex is the samurai whose
			// interrupt hit it. Hate, the down roll and the burst check all use that samurai.
			int index = m_ActorIndex;
			cEnemy enemy = m_Enemy[index];
			bool down = false;

			// With no spawned enemy object there is nothing to play on, so the method returns
			// false before any HP or status change.
			if (m_BattleDemo.Enemy[index].Object == null)
				return false;

			cPrefabControllerBattleUIOrderItem enemyOrder = m_UIMain.GetEnemyOrder(index);

			// Zero or negative interrupt damage skips all hate, effects, HP and UI work, and the
			// method returns false.
			if (m_InterruptDamage > 0)
			{
				addHate(m_TargetIndex, Constants.c_HateSingleAttack);
				//属性ダメージ演出
				if (m_InterruptElementCritical)
				{
					addInterruptDamageEffectForEnemy(index, eDamageType.Weak);
					//開戦弱点属性でダメージ　かつ "ダウン" 回避ではない
					if (!enemy.Down && !enemy.checkBattleStatusAvoidDown())
					{
						// Down is rolled only on a weak-element hit against an enemy that is not
						// already down and has no avoid-down status. The roll uses the samurai's
						// Care against the enemy's Care and down resistance. Chakra and the
						// all-attack count are granted only inside this same branch.
						cSamurai player = m_Player.Deck.getSamuraiOnReserve(m_TargetIndex);
						down = cBattleCalcCommon.calcDown(player.Care, enemy.Care, enemy.getResistDown()); //確率で拘束

						
						// チャクラ発生
						getChakraFromEnemy(index);
						
						// 全体攻撃回数
						addAllAttackCount(1);
					}
				}
				else
				{
					addInterruptDamageEffectForEnemy(index, eDamageType.Normal);
				}
				
				// 開戦弱点倍率
				if (m_InterruptElementCritical)
				{
					// The weak bonus rate depends only on the element-critical flag, so it is
					// added even when the down roll fails or down is blocked.
					addBonusRateWeak();
				}
				
				// ダメージ
				enemy.HP -= m_InterruptDamage;
				// With the debug infinity flag on, the damage is added back right after it is
				// subtracted and before the death check runs.
				if(m_UIMain.DebugInfinityEnemy)
				{
					enemy.HP += m_InterruptDamage;
				}

				// A kill and a down can both happen in one call. killEnemy runs first and the down
				// block below still runs afterwards.
				if (enemy.IsDead)
				{
					killEnemy(index);
					if(enemyOrder!=null)
						enemyOrder.Hide(0f);

					addHate(m_TargetIndex, Constants.c_HateFatal);
				}

				if (down)
				{
					downEnemy(index);
					checkBurstFlagForCounter();

					addHate(m_TargetIndex, Constants.c_HateDown);
				}

				// The enemy HP bar is refreshed in every mode. It is only shown outside Multi mode
				// and only for a surviving enemy, and its reflection display is switched off.
				cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(index);
				enemyStatus.SetHP(enemy.HP, enemy.HPMax);
				enemyStatus.SetReflection(false);
				if (m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi && enemy.IsDead == false)
					enemyStatus.Show(0f);

				if(enemyOrder != null)
					enemyOrder.UpdateHPMP(false, false);
			}
			// A true result means the interrupt downed the enemy; every early exit returns false.
			return down;
		}

		/// <summary>
		/// 敵を攻撃した時の演出を再生する際に攻撃が割り込みダメージだけ表示する マルチ用
		/// </summary>
		private bool actionFeedbackEnemyAttackedInterruptMulti()
		{
			// This follows the same flow as the single-player version with these differences: a
			// valid weak hit forces down instead of rolling it, no weak bonus rate is added, a
			// kill neither hides the order item nor adds fatal hate, and the order item is not
			// refreshed.
			int index = m_ActorIndex;
			cEnemy enemy = m_Enemy[index];
			bool down = false;

			if (m_BattleDemo.Enemy[index].Object == null)
				return false;

			if (m_InterruptDamage > 0)
			{
				addHate(m_TargetIndex, Constants.c_HateSingleAttack);
				//属性ダメージ演出
				if (m_InterruptElementCritical)
				{
					addInterruptDamageEffectForEnemy(index, eDamageType.Weak);
					//開戦弱点属性でダメージ　かつ "ダウン" 回避ではない
					if (!enemy.Down && !enemy.checkBattleStatusAvoidDown())
					{
						// Down is set without any Care comparison, so every qualifying
						// weak-element interrupt restrains the enemy here.
						down = true; //拘束は必ず発動させる

						
						// チャクラ発生
						getChakraFromEnemy(index);
						
						// 全体攻撃回数
						addAllAttackCount(1);
					}
				}
				else
				{
					addInterruptDamageEffectForEnemy(index, eDamageType.Normal);
				}

				// ダメージ
				enemy.HP -= m_InterruptDamage;
				if(m_UIMain.DebugInfinityEnemy)
				{
					enemy.HP += m_InterruptDamage;
				}
				if (enemy.IsDead)
				{
					killEnemy(index);
				}

				if (down)
				{
					downEnemy(index);
					checkBurstFlagForCounter();

					addHate(m_TargetIndex, Constants.c_HateDown);
				}

				cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(index);
				enemyStatus.SetHP(enemy.HP, enemy.HPMax);
				if (m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi && enemy.IsDead == false)
					enemyStatus.Show(0f);
				
			}
		
			return down;
		}

		#endregion

		#region ActionFeedbackSupport

		/// <summary>
		/// 単体の敵を送った時の演出を再生する
		/// </summary>
		private bool supportActionFeedbackSamuraiEnemySingle(int index)
		{
			// The status index is appended to this prefix, giving one key per status entry such as
			// "NOGENRE_0" and "NOGENRE_1".
			string name = "NOGENRE_";
			cEnemy enemy = m_Enemy[index];
			if (m_BattleDemo.Enemy[index] == null)
				return false;

			if (m_BattleDemo.Enemy[index].Object == null)
				return false;

			cPrefabControllerBattleUIOrderItem enemyOrder = m_UIMain.GetEnemyOrder(index);
			bool down = false;
			bool isNegativeStatus = false;
			int i;
			cSupportHit support;
			cBattleStatus battleStatus;
			// m_BattleStatus and m_SupportHitArray are parallel lists. Entry i pairs a status with
			// a per-slot hit table, so m_SupportHitArray needs at least m_BattleStatus.Count
			// entries.
			for (i = 0; i < m_BattleStatus.Count; i++)
			{
				support = (cSupportHit)m_SupportHitArray[i];
				battleStatus = (cBattleStatus)m_BattleStatus[i];
				if (battleStatus == null)
					continue;

				// The negative flag is set before the hit check, so a negative status that missed
				// this enemy still clears its guard below.
				if (battleStatus.isNegativeStatus())
					isNegativeStatus = true;

				//ステータス
				if (support.Hit[index])
				{
					// Here down only means at least one status landed. It decides whether the HP
					// bar is shown; it is never returned.
					down = true;
					//ステータス効果
					addBattleStatusForEnemy(name + i.ToString(), index, battleStatus, true);
				}
				else
				{
					addBattleStatusEffectNoHitForEnemy(name + i.ToString(), index, battleStatus);
				}
			}

			if (isNegativeStatus)
				clearGuardEnemy(index);


			cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(index);
			enemyStatus.SetHP(enemy.HP, enemy.HPMax);
			if (m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi)
			{
				if (down && enemy.IsDead == false)
					enemyStatus.Show(0f);
			}

			if(enemyOrder!=null)
				enemyOrder.UpdateHPMP(false, false);
			
			// The result is false on every path, so callers that combine the per-slot results
			// never get true from this method.
			return false;
		}

		/// <summary>
		/// 体内に誰もいない敵を送った時の演出を再生する
		/// </summary>
		private bool supportActionFeedbackSamuraiEnemyAll()
		{
			bool down = false;
			// Every enemy slot up to c_SamuraiCountMax is visited, and empty or dead slots are
			// skipped. Because the single-slot method returns false on every path, this method
			// returns false as well.
			for (int index = 0; index < Constants.c_SamuraiCountMax; ++index)
			{
				cEnemy enemy = m_Enemy[index];
				if (enemy == null)
					continue;
				if (enemy.IsDead)
					continue;

				bool d = supportActionFeedbackSamuraiEnemySingle(index);
				if (d)
					down = d;
			}

			return down;
		}

		/// <summary>
		/// 単体の武士を使った時の演出を再生する
		/// </summary>
		private bool supportActionFeedbackSamuraiPartySingle(int index)
		{
			// Weapon-type supports are skipped entirely on this party path, so neither a hit
			// effect nor a miss effect is played for them.
			string name = "NOGENRE_";

			if (m_BattleDemo.Samurai[index].Object == null)
				return false;
			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiOrder(index);
			cPrefabControllerBattleUIOrderItem teamOrder = m_UIMain.GetSamuraiTeamOrder(index);
			for (int i = 0; i < m_BattleStatus.Count; i++)
			{
				cSupportHit support = (cSupportHit)m_SupportHitArray[i];
				if (support.IsWeapon())
					continue;
				
				//ステータス
				if (support.Hit[index])
				{
					cBattleStatus battleStatus = (cBattleStatus)m_BattleStatus[i];
					// The Activated flag is true only when the status lands on the acting
					// samurai's own slot; every other slot clears it. Because the same status
					// object is reused across slots, whichever slot is processed last decides the
					// final value.
					if(index == m_ActorIndex)
						battleStatus.Activated = true;
					else
						battleStatus.Activated = false;

					//ステータス効果
					addBattleStatusForSamurai(name + i.ToString(), index, battleStatus, true);
				}
				else
				{
					//ステータス失敗
					addBattleStatusEffectNoHitForSamurai(name + i.ToString(), index, (cBattleStatus)m_BattleStatus[i]);
				}
			}

			// Both the samurai's own order item and its team order item are refreshed, since
			// either may be missing.
			if(order!=null)
				order.UpdateHPMP(false, false);

			if(teamOrder!=null)
				teamOrder.UpdateHPMP(false, false);		
			
			return false;
		}
		
		/// <summary>
		/// 単体の武士を使った時の演出を再生する
		/// </summary>
		private bool supportActionFeedbackSamuraiPartySingleMulti(int index)
		{
			// This matches the single-player party path but applies landed statuses through
			// addBattleStatusForKunoichi. It also checks the demo slot itself for null and
			// refreshes no order items.
			string name = "NOGENRE_";

			if (m_BattleDemo.Samurai[index] == null)
				return false;

			if (m_BattleDemo.Samurai[index].Object == null)
				return false;
			
			for (int i = 0; i < m_BattleStatus.Count; i++)
			{
				cSupportHit support = (cSupportHit)m_SupportHitArray[i];
				if (support.IsWeapon())
					continue;

				//ステータス
				if (support.Hit[index])
				{
					cBattleStatus battleStatus = (cBattleStatus)m_BattleStatus[i];
					if(index == m_ActorIndex)
						battleStatus.Activated = true;
					else
						battleStatus.Activated = false;

					//ステータス効果
					addBattleStatusForKunoichi(name + i.ToString(), index, battleStatus, true);
				}
				else
				{
					//ステータス失敗
					addBattleStatusEffectNoHitForSamurai(name + i.ToString(), index, (cBattleStatus)m_BattleStatus[i]);
				}
			}
			
			return false;
		}

		/// <summary>
		/// 体内に誰もいないチーム武士を送った時の演出を再生する
		/// </summary>
		private bool supportActionFeedbackSamuraiPartyAll()
		{
			bool down = false;
			for (int index = 0; index < Constants.c_SamuraiCountMax; ++index)
			{
				cSamurai player = m_Player.Deck.getSamuraiOnReserve(index);
				if (player == null)
					continue;
				if (player.IsDead)
					continue;

				bool d = supportActionFeedbackSamuraiPartySingle(index);
				if (d)
					down = d;
			}

			return down;
		}
		
		/// <summary>
		/// マルチ用 体内に誰もいないチーム武士を送った時の演出を再生する
		/// </summary>
		private bool supportActionFeedbackSamuraiPartyAllMulti()
		{
			bool down = false;
			for (int index = 0; index < Constants.c_SamuraiCountMax; ++index)
			{
				// Unlike the single-player loop, deck slots are not checked for empty or dead
				// samurai. Only the demo null checks inside the single-slot method guard each
				// slot.
				bool d = supportActionFeedbackSamuraiPartySingleMulti(index);
				if (d)
					down = d;
			}
			
			return down;
		}

		/// <summary>
		/// 自分自身を使った時の演出を再生する
		/// </summary>
		private bool supportActionFeedbackSamuraiMyself()
		{	
			// m_ActorIndex is used directly as the party slot, so the statuses go to the acting
			// samurai.
			return supportActionFeedbackSamuraiPartySingle(m_ActorIndex);
		}

		/// <summary>
		/// 自分自身を使った時の演出を再生する
		/// </summary>
		private bool supportActionFeedbackSamuraiMyselfMulti()
		{	
			return supportActionFeedbackSamuraiPartySingleMulti(m_ActorIndex);
		}

		/// <summary>
		/// 単体の敵が味方の侍に掛けたBattleStatusの演出を再生する
		/// </summary>
		private bool supportActionFeedbackEnemySamuraiSingle(int index)
		{
			// This applies statuses cast by an enemy onto one samurai. Null entries are skipped,
			// weapon supports are not filtered out, and any negative entry clears the samurai's
			// guard.
			string name = "NOGENRE_";

			if (m_BattleDemo.Samurai[index].Object == null)
				return false;

			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiOrder(index);
			cPrefabControllerBattleUIOrderItem teamOrder = m_UIMain.GetSamuraiTeamOrder(index);
			bool isNegativeStatus = false;
			for (int i = 0; i < m_BattleStatus.Count; i++)
			{
				cSupportHit support = (cSupportHit)m_SupportHitArray[i];
				cBattleStatus battleStatus = (cBattleStatus)m_BattleStatus[i];
				if (battleStatus == null)
					continue;

				if (battleStatus.isNegativeStatus())
					isNegativeStatus = true;

				//ステータス
				if (support.Hit[index])
				{
					//ステータス効果
					bool result = addBattleStatusForSamurai(name + i.ToString(), index, battleStatus, true);
					// The voice plays once for each status that addBattleStatusForSamurai reports
					// true for, so several landing statuses can trigger it several times in one
					// call.
					if (result)
					{
						m_BattleMain.playKunoichiVoice(Constants.KUNOICHI_VOICE_SAMURAIERR,eKunoichi.None);
					}
				}
				else
				{
					addBattleStatusEffectNoHitForSamurai(name + i.ToString(), index, (cBattleStatus)m_BattleStatus[i]);
				}
			}

			if (isNegativeStatus)
				clearGuardSamurai(index);

			//演出再生
			if (order != null)
				order.UpdateHPMP(false, false);
			
			if (teamOrder != null)
				teamOrder.UpdateHPMP(false, false);

			return false;
		}
		
		/// <summary>
		/// 単体の敵が味方の侍に掛けたBattleStatusの演出を再生する マルチ用
		/// </summary>
		private bool supportActionFeedbackEnemySamuraiSingleMulti(int index)
		{
			string name = "NOGENRE_";
			
			if (m_BattleDemo.Samurai[index] == null)
				return false;

			if (m_BattleDemo.Samurai[index].Object == null)
				return false;
			
			// Unlike the single-player version, null status entries are not skipped, guard is not
			// cleared for negative statuses, and no voice or order refresh happens.
			for (int i = 0; i < m_BattleStatus.Count; i++)
			{
				cSupportHit support = (cSupportHit)m_SupportHitArray[i];
				
				//ステータス
				if (support.Hit[index])
				{
					//ステータス効果
					addBattleStatusForKunoichi(name + i.ToString(), index, (cBattleStatus)m_BattleStatus[i], true);
				}
				else
				{
					addBattleStatusEffectNoHitForSamurai(name + i.ToString(), index, (cBattleStatus)m_BattleStatus[i]);
				}
			}

			return false;
		}

		/// <summary>
		/// 体内に誰もいないチームの侍が掛けた得たBattleStatusの演出を再生する
		/// </summary>
		private bool supportActionFeedbackEnemySamuraiAll()
		{
			// Living reserve samurai are visited by slot. The single-slot method returns false on
			// every path, so this result stays false.
			bool battleStatusEnemySamurai = false;
			for (int index = 0; index < Constants.c_SamuraiCountMax; ++index)
			{
				cSamurai player = m_Player.Deck.getSamuraiOnReserve(index);
				if (player == null)
					continue;
				if (player.IsDead)
					continue;

				bool b = supportActionFeedbackEnemySamuraiSingle(index);
				if (b)
					battleStatusEnemySamurai = b;
			}

			return battleStatusEnemySamurai;
		}
		
		/// <summary>
		/// マルチ用 体内に誰もいないチームの侍が掛けた得たBattleStatusの演出を再生する
		/// </summary>
		private bool supportActionFeedbackEnemySamuraiAllMulti()
		{
			bool battleStatusEnemySamurai = false;
			for (int index = 0; index < Constants.c_SamuraiCountMax; ++index)
			{
				bool b = supportActionFeedbackEnemySamuraiSingleMulti(index);
				if (b)
					battleStatusEnemySamurai = b;
			}
			
			return battleStatusEnemySamurai;
		}

		/// <summary>
		/// 味方の敵が掛けたBattleStatusの演出を再生する
		/// </summary>
		private bool supportActionFeedbackEnemyPartySingle(int index)
		{
			// This applies statuses cast by the enemy side onto one enemy. Weapon supports are
			// skipped, and Activated compares this enemy slot against m_ActorIndex.
			string name = "NOGENRE_";

			cEnemy enemy = m_Enemy[index];
			if (m_BattleDemo.Enemy[index] == null)
				return false;

			if (m_BattleDemo.Enemy[index].Object == null)
				return false;

			cPrefabControllerBattleUIOrderItem enemyOrder = m_UIMain.GetEnemyOrder(index);
			bool down = false;
			for (int i = 0; i < m_BattleStatus.Count; i++)
			{
				cSupportHit support = (cSupportHit)m_SupportHitArray[i];
				if (support.IsWeapon())
					continue;

				//ステータス
				if (support.Hit[index])
				{
					down = true;
					cBattleStatus battleStatus = (cBattleStatus)m_BattleStatus[i];
					if (index == m_ActorIndex)
						battleStatus.Activated = true;
					else
						battleStatus.Activated = false;

					//ステータス効果
					addBattleStatusForEnemy(name + i.ToString(), index, battleStatus, true);
				}
				else
				{
					addBattleStatusEffectNoHitForEnemy(name + i.ToString(), index, (cBattleStatus)m_BattleStatus[i]);
				}
			}

			cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(index);
			enemyStatus.SetHP(enemy.HP, enemy.HPMax);
			if (m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi)
			{
				if (down && enemy.IsDead == false)
					enemyStatus.Show(0f);
			}
			
			if(enemyOrder != null)
			{
				enemyOrder.UpdateHPMP(false, false);	
			}
			return false;
		}

		/// <summary>
		/// 体内に誰もいない味方の敵が掛けたBattleStatusの演出を再生する
		/// </summary>
		private bool supportActionFeedbackEnemyPartyAll()
		{
			bool down = false;
			for (int index = 0; index < Constants.c_SamuraiCountMax; ++index)
			{
				cEnemy enemy = m_Enemy[index];
				if (enemy == null)
					continue;
				if (enemy.IsDead)
					continue;

				bool d = supportActionFeedbackEnemyPartySingle(index);
				if (d)
					down = d;
			}

			return down;
		}

		/// <summary>
		/// 体内に誰もいない味方の敵が掛けたBattleStatusの演出を再生する
		/// </summary>
		private bool supportActionFeedbackEnemyMyself()
		{
			// m_ActorIndex is treated as an enemy slot here, so the statuses go to the acting
			// enemy.
			return supportActionFeedbackEnemyPartySingle(m_ActorIndex);
		}

		#endregion

		#region ActionEnemyFeedback

		/// <summary>
		/// チャクラ獲得演出
		/// </summary>
		public void ActionFeedbackShowChakraGet()
		{
			//チャクラ獲得演出
			if (m_MPGain == 0 || m_MPElement == eElement.None)
				return;

			// The general chakra effect plays once. Each living reserve samurai whose element
			// matches the gained element then gets its own effect.
			m_BattleDemo.ChakraGetEffect(m_MPElement);

			for (int index = 0; index < Constants.c_SamuraiCountMax; ++index)
			{
				cSamurai player = m_Player.Deck.getSamuraiOnReserve(index);
				if (player == null)
					continue;
				if (player.IsDead)
					continue;

				if (player.Element == m_MPElement)
				{
					m_BattleDemo.ChakraGetEffectForSamurai(index, m_MPElement);
				}
			}

			// Clearing both fields means a second call returns at the early check until new chakra
			// is recorded.
			m_MPElement = eElement.None;
			m_MPGain = 0;
		}

		/// <summary>
		/// クノイチCommand 追撃
		/// </summary>
		public void actionFeedbackKunoichiPursuit()
		{
			if (m_KunoichiPursuit == null)
				return;
			// Both this method and actionFeedbackAllAttack increment m_actionFeedbackCounter2.
			// After either has run once, further calls to both return early until the counter is
			// lowered again.
			m_actionFeedbackCounter2 += 1;
			//何回もしない
			if (m_actionFeedbackCounter2 > 1)
				return;
			// A for-all pursuit visits every slot up to c_SamuraiCountMax; the per-slot method
			// skips empty or dead enemies.
			if (m_KunoichiPursuit.ForAll)
			{
				for (int index = 0; index < Constants.c_SamuraiCountMax; ++index)
				{
					actionFeedbackKunoichiPursuit(index);
				}
			}
			else
			{
				actionFeedbackKunoichiPursuit(m_KunoichiPursuit.Index);
			}
		}

		/// <summary>
		/// クノイチCommand 追撃
		/// </summary>
		private void actionFeedbackKunoichiPursuit(int index)
		{
			cEnemy enemy = m_Enemy[index];
			if (enemy == null)
				return;
			if (enemy.IsDead)
				return;

			if (m_BattleDemo.Enemy[index].Object == null)
				return;
			GameObject obj = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[index].Object);

			// Miss is checked before Invalid. Both show a zero-damage result and return without
			// touching HP, down or the UI bars.
			if (!m_KunoichiPursuit.Hit[index])
			{
				m_UIMain.Damage(obj, eDamageType.Miss, 0);
				return;
			}
			if (m_KunoichiPursuit.Invalid[index])
			{
				m_UIMain.Damage(obj, eDamageType.Invalid, 0);
				return;
			}
			eDamageType damageEffect = eDamageType.Normal;
			// Resist is assigned after Critical, so a resisted critical pursuit shows as Resist.
			if (m_KunoichiPursuit.Pursuit == eKunoichiPursuit.Critical)
				damageEffect = eDamageType.Critical;
			if (m_KunoichiPursuit.Resist[index])
				damageEffect = eDamageType.Resist;

			int damage = m_KunoichiPursuit.Damage[index];
			if (m_KunoichiPursuit.InstantDeath)
			{
				// Instant death deals at least 99999, or HPMax when that is larger. For example,
				// HPMax 50000 gives 99999 and HPMax 150000 gives 150000, so the damage is never
				// below HPMax. It shows the instant-death effect instead of a damage number.
				damage = enemy.HPMax <= 99999 ? 99999 : enemy.HPMax;
				m_UIMain.BattleEffectInstantDeath(obj);
			}
			else
			{
				m_UIMain.Damage(obj, damageEffect, damage);
			}
			cPrefabControllerBattleUIOrderItem enemyOrder = m_UIMain.GetEnemyOrder(index);

			//ダメージ演出
			enemy.HP -= damage;
			if(m_UIMain.DebugInfinityEnemy)
			{
				enemy.HP += damage;
			}

			if (enemy.IsDead)
			{
				killEnemy(index);
				if(enemyOrder!=null)
					enemyOrder.Hide(0f);
			}
			else
			{
				// Down is applied only to an enemy that survived the hit.
				if (m_KunoichiPursuit.Down[index])
				{
					downEnemy(index);
				}
			}
			cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(index);
			enemyStatus.SetHP(enemy.HP, enemy.HPMax);

			// Unlike the interrupt path, the HP bar here is shown for any surviving enemy
			// regardless of battle mode.
			if (!enemy.IsDead)
				enemyStatus.Show(0f);

			if(enemyOrder!=null)
				enemyOrder.UpdateHPMP(false, false);
		}

		/// <summary>
		/// クノイチCommand 全体攻撃
		/// </summary>
		public void actionFeedbackAllAttack()
		{
			m_actionFeedbackCounter2 += 1;
			//何回もしない
			if (m_actionFeedbackCounter2 > 1)
				return;
			// Total attack is the sum of Atk over reserve slots 0 to 4 whose samurai can join an
			// all-attack. Empty or excluded slots add nothing.
			int grade = m_Player.Kunoichi.Grade;
			int hp = 0;
			int i;
			cSamurai player;

			for (i = 0; i < 5; i++)
			{
				player = m_Player.Deck.getSamuraiOnReserve(i);
				if (player == null)
					continue;
				if (!player.enableAllAttack())
					continue;
				hp += player.Atk;
			}

			int index;
			for (index = 0; index < 5; index++)
			{
				cEnemy enemy = m_Enemy[index];
				if (enemy == null)
					continue;
				if (enemy.IsDead)
					continue;
				if (m_BattleDemo.Enemy[index].Object == null)
					continue;
				GameObject obj = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[index].Object);
				cPrefabControllerBattleUIOrderItem enemyOrder = m_UIMain.GetEnemyOrder(index);

				//ダメージ計算
				int damage = cBattleCalcCommon.calcFullAttackDamage(hp, grade, enemy.Def); //固定ダメージ計算式
				int justDamage = cBattleCalcCommon.calcDamageRandom(damage);
				eDamageType type = eDamageType.Normal;
				// Damage is scaled only when the rate is below 1. Resist 30 gives rate 0.7, so
				// 1000 becomes 700 and is shown as Resist. Resist 100 gives rate 0, so the damage
				// is 0 and shown as Invalid. A negative resist gives a rate above 1, which leaves
				// the damage unscaled and the type Normal.
				float rate = (100 - enemy.getResistElement(eElement.Almighty)) * 0.01f;

				//属性相性
				if (rate < 1f)
				{
					//属性無効弱体化
					type = eDamageType.Resist;
					// The cast truncates toward zero, so 999 at rate 0.7 becomes 699.
					justDamage = (int)(justDamage * rate);
					if (rate == 0f)
					{
						type = eDamageType.Invalid;
					}
				}

				//ダメージ演出
				m_UIMain.Damage(obj, type, justDamage);

				enemy.HP -= justDamage;
				if(m_UIMain.DebugInfinityEnemy)
				{
					enemy.HP += justDamage;
				}

				if (enemy.IsDead)
				{
					killEnemy(index);
					if(enemyOrder!=null)
						enemyOrder.Hide(0f);
				}
				cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(index);
				enemyStatus.SetHP(enemy.HP, enemy.HPMax);

				if (!enemy.IsDead)
					enemyStatus.Show(0f);

				if(enemyOrder!=null)
					enemyOrder.UpdateHPMP(false, false);
			}

			// The chakra effect, the all-attack bonus and the wipe-out check run once, after every
			// enemy has taken damage.
			ActionFeedbackShowChakraGet(); //チャクラ獲得演出
			addBonusRateAllAttack();

			//全滅させるとボーナス
			bool allKill = true;
			// allKill stays true when every non-null enemy is dead, which also covers an array
			// with only empty slots.
			foreach (cEnemy enemy in m_Enemy)
			{
				if (enemy == null)
					continue;
				if (enemy.IsDead == false)
				{
					allKill = false;
					break;
				}
			}
			if (allKill)
			{
				m_BonusRate += BC.BonusRateAllAttackFinish;
			}
		}

		#endregion

		#region ActionKunoichiCommand

		/// <summary>
		/// クノイチCommandのFeedBack
		/// </summary>
		public void FeedbackKunoichiCommand()
		{
			// Regenerate stores a copy of the command data in m_KunoichiCommandArray before
			// playing its effect. Escape and HealHp do nothing here. Every other effect, including
			// those listed, falls through to the status buff.
			switch (m_KunoichiCommandData.KunoichiCommandEffect)
			{
				case eKunoichiCommandEffect.ReGenerateHp:

					cKunoichiCommand kunoichiCommand = new cKunoichiCommand(m_KunoichiCommandData);
					m_KunoichiCommandArray.Add(kunoichiCommand);

					feedbackKunoichiCommandRegenerate();
					break;

				case eKunoichiCommandEffect.Escape:

					break;

				case eKunoichiCommandEffect.HealHp:

					break;

				case eKunoichiCommandEffect.GetElementChakra:
				case eKunoichiCommandEffect.GetRandomChakra:
					
					feedbackKunoichiCommandGetChakra();
					break;

				case eKunoichiCommandEffect.ClearNegativeStatus:
					feedbackKunoichiCommandClearNegativeStatus();
					break;

				case eKunoichiCommandEffect.AttackUp:                       //いらん
				case eKunoichiCommandEffect.UnderPhysicalDamage:            //いらん
				case eKunoichiCommandEffect.UnderMagicDamage:               //いらん
				case eKunoichiCommandEffect.ClearPositiveStatus:            //いらん
				case eKunoichiCommandEffect.BoostAllParam:                  //いらん
				default:
					feedbackKunoichiCommandStatusBuff();
					break;
			}

			// Buffered effects are played after whichever case ran, including the cases that do
			// nothing.
			m_BattleMain.playEffectBufferAll();
		}

		/// <summary>
		/// BattleStatusの演出
		/// </summary>
		private void feedbackKunoichiCommandGetChakra()
		{
			//チャクラ獲得演出
			if (m_MPGain == 0 || m_MPElement == eElement.None)
				return;

			
			for (int index = 0; index < Constants.c_SamuraiCountMax; ++index)
			{
				cSamurai player = m_Player.Deck.getSamuraiOnReserve(index);
				if (player == null)
					continue;
				if (player.IsDead)
					continue;

				if (player.Element == m_MPElement)
				{
					// The gain is a percentage of MPMax using integer math. MPMax 250 with gain 30
					// adds 75, and MPMax 33 with gain 10 adds 3. Unlike
					// ActionFeedbackShowChakraGet, this does not clear m_MPGain or m_MPElement.
					player.MP += player.MPMax * m_MPGain / 100;
				}
			}
		}

		/// <summary>
		/// BattleStatusの演出
		/// </summary>
		private void feedbackKunoichiCommandStatusBuff()
		{
			// Each status is applied according to the command's range. Any range other than the
			// four listed applies nothing, but the display is still refreshed.
			for (int i2 = 0; i2 < m_BattleStatus.Count; i2++)
			{
				cBattleStatus battleStatus = (cBattleStatus)m_BattleStatus[i2];

				switch (m_KunoichiCommandData.Range)
				{
					case eAttackRange.EnemySingle:
						feedbackKunoichiCommandStatusBuffEnemy(m_TargetIndex, battleStatus);
						break;
					case eAttackRange.EnemyAll:
						feedbackKunoichiCommandStatusBuffEnemyAll(battleStatus);
						break;
					case eAttackRange.PartySingle:
						feedbackKunoichiCommandStatusBuffParty(m_TargetIndex, battleStatus);
						break;
					case eAttackRange.PartyAll:
						feedbackKunoichiCommandStatusBuffPartyAll(battleStatus);
						break;
				}
			}
			setDisplayBattleStatusAll();
		}

		/// <summary>
		/// クノイチCommand 再生
		/// </summary>
		private void feedbackKunoichiCommandRegenerate()
		{
			//全員にステータスを付与
			for (int index = 0; index < 5; index++)
			{
				// regenerateEffect is called for slots 0 to 4 without any null or death check
				// here.
				regenerateEffect(index);
			}
		}

		/// <summary>
		/// クノイチCommand 状態異常回復
		/// </summary>
		private void feedbackKunoichiCommandClearNegativeStatus()
		{
			switch (m_KunoichiCommandData.Range)
			{
				case eAttackRange.PartySingle:
					// The single-target case reads the TargetIndex property and skips a negative
					// index. Ranges other than the two party ranges cure nothing.
					if(TargetIndex >= 0)
						cureAllNegativeStatus(TargetIndex);
					break;
				case eAttackRange.PartyAll:
					for (int index = 0; index < Constants.c_SamuraiCountMax; index++)
						cureAllNegativeStatus(index);
					break;
			}
			
			setDisplayBattleStatusAll();
		}

		/// <summary>
		/// BattleStatusの演出
		/// </summary>
		private void feedbackKunoichiCommandStatusBuffEnemy(int index, cBattleStatus status)
		{
			// Every status applied through this path uses the same fixed key, unlike the per-index
			// NOGENRE_ keys used by the support feedback.
			string name = "cBattleCalc.feedbackKunoichiCommandStatusBuffEnemy_9999";

			//敵
			cEnemy enemy = m_Enemy[index];
			// Only an empty slot is skipped; unlike the party version, a dead enemy is not checked
			// here.
			if (enemy == null)
				return;

			addBattleStatusForEnemy(name, index, status, true);
		}

		/// <summary>
		/// BattleStatusの演出
		/// </summary>
		private void feedbackKunoichiCommandStatusBuffEnemyAll(cBattleStatus status)
		{
			// Enemy slots are counted with c_SamuraiCountMax, the same bound used for enemies
			// elsewhere in this class.
			for (int i = 0; i < Constants.c_SamuraiCountMax; ++i)
			{
				feedbackKunoichiCommandStatusBuffEnemy(i, status);
			}
		}

		/// <summary>
		/// BattleStatusの演出
		/// </summary>
		private void feedbackKunoichiCommandStatusBuffParty(int index, cBattleStatus status)
		{
			string name = "cBattleCalc.feedbackKunoichiCommandStatusBuffParty_6666";

			//味方
			cSamurai player = m_Player.Deck.getSamuraiOnReserve(index);
			// Empty and dead reserve slots are skipped, so a party-wide buff reaches only living
			// samurai.
			if (player == null)
				return;

			if (player.IsDead)
				return;

			addBattleStatusForSamurai(name, index, status, true);
		}

		/// <summary>
		///  BattleStatusの演出
		/// </summary>
		private void feedbackKunoichiCommandStatusBuffPartyAll(cBattleStatus status)
		{
			//全員にステータスを付与
			for (int index = 0; index < 5; index++)
			{
				// Slots 0 to 4 are visited, and the single-slot method filters out empty and dead
				// ones.
				feedbackKunoichiCommandStatusBuffParty(index, status);
			}
		}
		#endregion

		#region AddExtension

		#region Extension

		/// <summary>
		/// 発動者のイベントフラグ処理
		/// </summary>
		private void checkBurstFlag()
		{
			cSamurai player = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
			if (player == null)
				return;
			if (m_BattleDemo.Samurai[m_ActorIndex].Object == null)
				return;
			// This works as a two-step toggle. If the burst has already started, both flags are
			// cleared and the visual is reset; otherwise a pending Burst is marked as started and
			// played. A burst therefore lasts until the actor's next check.
			if (player.AlreadyBurst)
			{
				//Burstのリセット
				player.Burst = false;
				player.AlreadyBurst = false;

				m_BattleDemo.resetBurstSamurai(m_ActorIndex);
			}
			else if (player.Burst)
			{
				//イベント起こす
				player.AlreadyBurst = true;

				m_BattleDemo.BurstSamurai(m_ActorIndex);
			}
		}

		/// <summary>
		/// カウンターぶち込まれたときの発動者のイベントフラグ処理
		/// </summary>
		private void checkBurstFlagForCounter()
		{
			cSamurai player = m_Player.Deck.getSamuraiOnReserve(m_TargetIndex);
			if (player == null)
				return;
			if (m_BattleDemo.Samurai[m_TargetIndex].Object == null)
				return;

			// On a counter the target's burst can only be started, never reset; an already running
			// burst is left as it is.
			if (player.AlreadyBurst)
			{
				//何もしない
			}
			else if (player.Burst)
			{
				//イベント起こす
				player.AlreadyBurst = true;
				m_BattleDemo.BurstSamurai(m_TargetIndex);
			}
		}

		#endregion

		#region Battle

		#region Delay

		/// <summary>
		/// 行動順遅延　このターン内だけ
		/// </summary>
		/// <param name="index"></param>
		private void delayActorTurn(int index)
		{
			//現在の順番を探す
			int orderSrc = -1;
			// This is a linear search for the actor id. If the id is missing, orderSrc stays -1,
			// and the check below returns whenever m_ActorTurn is zero or more.
			for (int i = 0; i < Constants.c_BattleOrderMax; ++i)
			{
				if (index == m_ActorTurnArray[i])
				{
					orderSrc = i;
					break;
				}
			}
			// Slots before m_ActorTurn have already acted, so an actor found there is not moved.
			if (m_ActorTurn > orderSrc)
			{
				//すでに実行済み
				return;
			}
			//前詰めで移動
			for (int i = orderSrc; i < Constants.c_BattleOrderMax - 1; i++)
			{
				m_ActorTurnArray[i] = m_ActorTurnArray[i + 1];
				if (m_ActorTurnArray[i] == -1)
				{
					//アクターが存在しない順番になったら終了して代入
					m_ActorTurnArray[i] = index;
					m_UIMain.SetActorOrder(index, i, false);
					return;
				}
				m_UIMain.SetActorOrder(m_ActorTurnArray[i], i, false);
			}
			// Only reached when no empty slot was found; the actor then takes the last slot, and
			// the UI call marks it with true.
			m_ActorTurnArray[Constants.c_BattleOrderMax - 1] = index;
			m_UIMain.SetActorOrder(index, Constants.c_BattleOrderMax - 1, true);
		}

		/// <summary>
		/// 行動順遅延　このターン内だけ
		/// </summary>
		/// <param name="index"></param>
		private void delayEnemyActorTurn(int index)
		{
			delayActorTurn(index + Constants.c_SamuraiCountMax);
		}

		#endregion

		#region Quick

		/// <summary>
		/// 行動順 直前に入れ替え
		/// </summary>
		public void quickActorTurn(int index)
		{
			// The target slot is the one just before m_ActorTurn. The entries from there up to the
			// actor's old slot each move back by one.
			int orderDst = m_ActorTurn - 1;
			int orderSrc = -1;
			for (int i = 0; i < Constants.c_BattleOrderMax; ++i)
			{
				if (index == m_ActorTurnArray[i])
				{
					orderSrc = i;
					break;
				}
			}
			// An actor that is already at or before the target slot, because it acted earlier, is
			// left alone.
			if (orderDst > orderSrc)
			{
				//すでに実行済み
				return;
			}

			//更新
			//後ろに１つずつずらす
			for (int i = orderSrc - 1; i >= orderDst; i--)
			{
				// With m_ActorTurn 3 and [a,b,c,d,e], quickening e gives the target slot 2; d and
				// c each move back one, producing [a,b,e,c,d].
				m_ActorTurnArray[i + 1] = m_ActorTurnArray[i];
				m_UIMain.SetActorOrder(m_ActorTurnArray[i + 1], i + 1, false);
			}

			m_ActorTurnArray[orderDst] = index;
			m_UIMain.SetOrderCursor(orderDst);
			m_UIMain.SetActorOrder(index, orderDst, false);

			// This logs the first eight turn-order entries.
			Debug.Log(eTTY.Battle, "m_ActorTurnArray:" + m_ActorTurnArray[0] + "," + m_ActorTurnArray[1] + "," + m_ActorTurnArray[2] + "," + m_ActorTurnArray[3] + "," + m_ActorTurnArray[4] + "," + m_ActorTurnArray[5] + "," + m_ActorTurnArray[6] + "," + m_ActorTurnArray[7]);
		}

		/// <summary>
		/// 行動順 直前に入れ替え
		/// </summary>
		public void quickActorTurn(cSamurai samurai)
		{
			int index;
			// Each of the five reserve slots holding this exact samurai reference is quickened by
			// its slot index.
			for (index = 0; index < 5; index++)
			{
				if (samurai == m_Player.Deck.getSamuraiOnReserve(index))
					quickActorTurn(index);
			}
		}

		/// <summary>
		/// 行動順 直前に入れ替え
		/// </summary>
		public void quickActorTurn(cEnemy enemy)
		{
			int index;
			for (index = 0; index < 5; index++)
			{
				// Enemy ids in the turn order are the enemy slot plus 5.
				if (enemy == m_Enemy[index])
					quickActorTurn(index + 5);
			}
		}

		#endregion

		#region Reposition

		/// <summary>
		/// 行動順を正しい位置に移動
		/// </summary>
		private void repositionActorTurn(int index)
		{
			//現在の行動位置より前には動かさない
			int orderDst = m_ActorTurn - 1;
			// The actor's agility comes from the deck for ids below c_SamuraiCountMax and from the
			// enemy array otherwise. A missing actor leaves the order unchanged.
			int orderSrc = -1;
			int agi;
			if (index < Constants.c_SamuraiCountMax)
			{
				//味方
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
				if (samurai == null)
					return;
				agi = samurai.Agi;
			}
			else
			{
				cEnemy enemy = m_Enemy[index - Constants.c_SamuraiCountMax];
				if (enemy == null)
					return;
				agi = enemy.Agi;
			}
			for (int i = 0; i < Constants.c_BattleOrderMax; ++i)
			{
				if (index == m_ActorTurnArray[i])
				{
					orderSrc = i;
					break;
				}
			}
			if (orderDst > orderSrc)
			{
				//すでに実行済み
				return;
			}

			//更新
			//一度後ろに下げてそこから、再び前に移動してinsertしていく
			int loopEnd = Mathf.Min(orderSrc, orderDst + 1);
			for (int i = orderSrc - 1; i >= orderDst + 1; i--)
			{
				// Walking back from the actor's old slot, each entry with lower agility moves back
				// one slot. A downed or missing entry counts as agility -1, so it is always passed
				// over.
				int orderIndex = m_ActorTurnArray[i];
				int currentAgi = -1;
				if (orderIndex < Constants.c_SamuraiCountMax)
				{
					//味方
					cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(orderIndex);
					if (samurai != null && !samurai.Down)
						currentAgi = samurai.Agi;
				}
				else
				{
					//敵
					cEnemy enemy = m_Enemy[orderIndex - Constants.c_SamuraiCountMax];
					if (enemy != null && !enemy.Down)
						currentAgi = enemy.Agi;
				}
				// A strict comparison keeps an entry with equal agility ahead of the actor. For
				// example, with orderDst 1 and [a,b,c,d,X], X at agility 50, d at 40 and c at 60,
				// d moves back and X stops behind c, giving [a,b,c,X,d].
				if (agi > currentAgi)
				{
					//後ろに１つずつずらす			
					m_ActorTurnArray[i + 1] = m_ActorTurnArray[i];
					m_UIMain.SetActorOrder(m_ActorTurnArray[i + 1], i + 1, false);
				}
				else
				{
					loopEnd = i + 1;
					break;
				}
			}

			m_ActorTurnArray[loopEnd] = index;
			// The cursor is set back to the slot just before m_ActorTurn, the same slot used as
			// the lower bound.
			m_UIMain.SetOrderCursor(orderDst);
			m_UIMain.SetActorOrder(index, loopEnd, false);
		}

		/// <summary>
		/// 行動順を正しい位置に移動
		/// </summary>
		private void repositionEnemyActorTurn(int index)
		{
			// This applies the same enemy-id offset as delayEnemyActorTurn.
			repositionActorTurn(index + Constants.c_SamuraiCountMax);
		}
		#endregion

		#endregion

		#endregion

		#endregion
	}
}
