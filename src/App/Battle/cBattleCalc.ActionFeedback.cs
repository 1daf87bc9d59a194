/*
 * Applies the results of a battle action that were already calculated: damage, heals, kills,
 * downs, stuns, hate and UI refreshes, for each target of the acting samurai or enemy.
 * actionFeedback is the entry point; it routes by actor side, attack range and single or Multi
 * mode to the per-target methods below, then plays the buffered effects and updates MP and hate.
 * The per-target methods read the per-slot arrays m_Hit, m_Damage, m_Critical, m_ElementCritical,
 * m_Down and m_Stun, so those must be filled before feedback runs. The *All variants loop the five
 * slots and reuse the single-target methods. calcKunoichiCommandStatusBuff separately turns the
 * current kunoichi command into a battle status entry.
 */
using System;
using UnityEngine;
using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>	バトルの計算。	</summary>
	public partial class cBattleCalc : aBattleCalcBase
	{
		/// <summary>
		/// Builds one cBattleStatus from m_KunoichiCommandData and appends it to m_BattleStatus.
		/// The status starts with ID None and the switch then picks the real ID from the command
		/// effect; an effect the switch does not list keeps ID None but is still appended.
		/// </summary>
		private void calcKunoichiCommandStatusBuff()
		{
			// Param and ActiveTurn are truncated to int here, so the threshold tests below compare
			// against the integer value.
			var n_BattleStatus = new cBattleStatus(eBattleStatus.None, (int)m_KunoichiCommandData.Param, (int)m_KunoichiCommandData.ActiveTurn, m_KunoichiCommandData.Name, false, m_KunoichiCommandData.TargetElement, m_KunoichiCommandData.TargetSex, true, false, false, eTimingSkillEffectEnd.None, null);

			switch (m_KunoichiCommandData.KunoichiCommandEffect)
			{
				case eKunoichiCommandEffect.AttackUp:
					n_BattleStatus.ID = eBattleStatus.Atk_Up;
					break;
				case eKunoichiCommandEffect.LuckUp:
					n_BattleStatus.ID = eBattleStatus.Luck_Up;
					break;
				case eKunoichiCommandEffect.UnderPhysicalDamage:
					n_BattleStatus.ID = eBattleStatus.Anti_Physical;
					break;
				case eKunoichiCommandEffect.UnderMagicDamage:
					n_BattleStatus.ID = eBattleStatus.Anti_Magic;
					break;
				case eKunoichiCommandEffect.BoostSpAtk:
					n_BattleStatus.ID = eBattleStatus.SpAtk_Up;
					break;
				case eKunoichiCommandEffect.BoostSpMAtk:
					n_BattleStatus.ID = eBattleStatus.SpMAtk_Up;
					break;
				case eKunoichiCommandEffect.BoostAllParam:
					// This case uses a strict comparison, unlike the per-stat cases below: Param
					// 101 gives AllParam_Up, while Param 100 gives AllParam_Down.
					if (n_BattleStatus.Param > 100)
					{
						n_BattleStatus.ID = eBattleStatus.AllParam_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.AllParam_Down;
					}

					break;
				case eKunoichiCommandEffect.SetIncapacitate:
					n_BattleStatus.ID = eBattleStatus.Incapacitate;
					break;
				case eKunoichiCommandEffect.SetPoison:
					n_BattleStatus.ID = eBattleStatus.Poison;
					break;
				case eKunoichiCommandEffect.SetConfuse:
					n_BattleStatus.ID = eBattleStatus.Confuse;
					break;
				case eKunoichiCommandEffect.Ban_Physical:
					n_BattleStatus.ID = eBattleStatus.Ban_Physical;
					break;
				case eKunoichiCommandEffect.Ban_Magic:
					n_BattleStatus.ID = eBattleStatus.Ban_Magic;
					break;
				case eKunoichiCommandEffect.ClearNegativeStatus:
					n_BattleStatus.ID = eBattleStatus.ClearNegativeAll;
					break;
				case eKunoichiCommandEffect.ClearPositiveStatus:
					n_BattleStatus.ID = eBattleStatus.ClearPositiveAll;
					break;
				// For each per-stat effect, Param 100 or more selects the _Up status and anything
				// lower selects _Down. For example, Param 120 gives Atk_Up, while 100 also gives
				// Atk_Up and 80 gives Atk_Down.
				case eKunoichiCommandEffect.Atk:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.Atk_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.Atk_Down;
					}

					break;
				case eKunoichiCommandEffect.Def:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.Def_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.Def_Down;
					}

					break;
				case eKunoichiCommandEffect.MAtk:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.MAtk_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.MAtk_Down;
					}

					break;
				case eKunoichiCommandEffect.MDef:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.MDef_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.MDef_Down;
					}

					break;
				case eKunoichiCommandEffect.Agi:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.Agi_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.Agi_Down;
					}

					break;
				case eKunoichiCommandEffect.Luck:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.Luck_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.Luck_Down;
					}

					break;
				case eKunoichiCommandEffect.Care:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.Care_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.Care_Down;
					}

					break;
				case eKunoichiCommandEffect.SpAtk:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.SpAtk_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.SpAtk_Down;
					}

					break;
				case eKunoichiCommandEffect.SpDef:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.SpDef_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.SpDef_Down;
					}

					break;
				case eKunoichiCommandEffect.SpMAtk:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.SpMAtk_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.SpMAtk_Down;
					}

					break;
				case eKunoichiCommandEffect.SpMDef:
					if (n_BattleStatus.Param >= 100)
					{
						n_BattleStatus.ID = eBattleStatus.SpMDef_Up;
					}
					else
					{
						n_BattleStatus.ID = eBattleStatus.SpMDef_Down;
					}

					break;
			}

			// One cSupportHit is appended with every status, so within this method the two lists
			// grow together.
			m_BattleStatus.Add(n_BattleStatus);
			m_SupportHitArray.Add(new cSupportHit());
		}

		/// <summary>
		/// Empty override: status effects need no separate feedback in this calculator.
		/// </summary>
		public override void statusEffectActionFeedback()
		{
		}

		/// <summary>
		/// Returns the flag from the last branch that ran; on the enemy side it is always false.
		/// Only the first call does any work: while m_actionFeedbackCounter is above 1, the result
		/// cached in m_actionFeedbackReturn is returned and no damage is applied a second time.
		/// </summary>
		public override bool actionFeedback()
		{
			// 今ターンサムライ全員死亡時のフラグを観察するため、ここでリセットしなければならない
			// でないと、EP/MP回復が処理されなくなる
			bool n_IsActionFeedbackEndSamuraiAll = false;

			m_actionFeedbackCounter++;

			if (m_actionFeedbackCounter > 1)
			{
				return m_actionFeedbackReturn;
			}

			// Set before the branches, so it holds for every path, PvP included.
			m_BattleMain.FlexWaitTimeFlag = true;

			if (m_BattleMain.PvpMain != null)
			{
				// pvp用
				m_BattleMain.PvpMain.actionFeedback(m_BattleDemo, m_BattleEffectBuffer);
			}
			else if (m_ActorSide == eActorSide.Samurai)
			{
				// The support dispatch runs when any status was produced or the action is a
				// support action. For a non-support action that also produced statuses, the damage
				// dispatch below runs as well and overwrites the flag set here.
				if (m_BattleStatus.Count > 0 || checkActionIsSupport())
				{
					switch (m_CommandActionData.Range)
					{
						case eAttackRange.EnemySingle:
							n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackSamuraiEnemySingle(m_TargetIndex);
							break;
						case eAttackRange.EnemyAll:
							n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackSamuraiEnemyAll();
							break;
						case eAttackRange.PartySingle:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackSamuraiPartySingleMulti(m_TargetIndex);
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackSamuraiPartySingle(m_TargetIndex);
							}
							break;
						case eAttackRange.PartyAll:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackSamuraiPartyAllMulti();
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackSamuraiPartyAll();
							}
							break;
						// Only the single-player path gives Myself a support handler of its own;
						// in Multi mode the action goes through the Multi variant.
						case eAttackRange.Myself:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackSamuraiMyselfMulti();
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackSamuraiMyself();
							}
							break;
					}
				}

				if (!checkActionIsSupport())
				{
					switch (m_CommandActionData.Range)
					{
						case eAttackRange.EnemySingle:
							n_IsActionFeedbackEndSamuraiAll = actionFeedbackSamuraiEnemySingle(m_TargetIndex);
							break;
						case eAttackRange.EnemyAll:
							n_IsActionFeedbackEndSamuraiAll = actionFeedbackSamuraiEnemyAll();
							break;
						case eAttackRange.PartySingle:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackSamuraiHealMulti(m_TargetIndex);
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackSamuraiHeal(m_TargetIndex);
							}
							break;
						case eAttackRange.PartyAll:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackSamuraiHealAllMulti();
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackSamuraiHealAll();
							}
							break;
						// Only in Multi mode does a non-support Myself action reach a handler,
						// which deals its damage to the actor's own slot. In single-player mode it
						// does nothing here.
						case eAttackRange.Myself:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackSamuraiAttackSamuraiSingleMulti(m_ActorIndex);
							}
							break;
					}
				}

				// These follow-up steps run only for samurai actors, after both dispatches have
				// applied their damage and heals.
				checkBurstFlag();

				// デバッグ機能が有効の場合は必ずアタックゲージが増えるようにする
				if (m_UIMain.DebugAllAttack)
				{
					addAllAttackCountMax();
				}

				// Clears the quick-action slot so the next action is not treated as a quick one.
				if (m_QuickActorIndex >= 0)
				{
					m_QuickActorIndex = -1;
				}

				// Special commands get their own feedback for the acting samurai on top of the
				// normal damage handling.
				if (CommandActionData.SpecialData != null)
				{
					m_SpecialAction.actionFeedback(ActorIndex);
				}
			}
			else
			{
				if (m_BattleStatus.Count > 0 || checkActionIsSupport())
				{
					switch (m_EnemyActionData.Range)
					{
						case eAttackRange.EnemySingle:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackEnemySamuraiSingleMulti(m_TargetIndex);
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackEnemySamuraiSingle(m_TargetIndex);
							}

							break;
						case eAttackRange.EnemyAll:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackEnemySamuraiAllMulti();
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackEnemySamuraiAll();
							}

							break;
						case eAttackRange.PartySingle:
							n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackEnemyPartySingle(m_TargetIndex);
							break;
						case eAttackRange.PartyAll:
							n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackEnemyPartyAll();
							break;
						case eAttackRange.Myself:
							n_IsActionFeedbackEndSamuraiAll = supportActionFeedbackEnemyMyself();
							break;
					}
				}

				if (!checkActionIsSupport())
				{
					switch (m_EnemyActionData.Range)
					{
						// A single-target enemy attack runs the hit handler and then the interrupt
						// handler. The interrupt result replaces the hit result.
						case eAttackRange.EnemySingle:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemySamuraiSingleMulti(m_TargetIndex);
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemySamuraiSingle(m_TargetIndex);
							}

							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemyAttackedInterruptMulti();
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemyAttackedInterrupt();
							}

							break;
						case eAttackRange.EnemyAll:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemySamuraiAllMulti();
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemySamuraiAll();
							}

							break;
						case eAttackRange.PartySingle:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemyHealMulti(m_TargetIndex);
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemyHeal(m_TargetIndex);
							}

							break;
						case eAttackRange.PartyAll:
							if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemyHealAllMulti();
							}
							else
							{
								n_IsActionFeedbackEndSamuraiAll = actionFeedbackEnemyHealAll();
							}

							break;
						// An enemy action aimed at itself does nothing in the damage pass; only
						// the support pass above handles Myself.
						case eAttackRange.Myself:
							break;
					}
				}

				// Enemy actions never report the all-samurai result, whatever the handlers above
				// returned.
				n_IsActionFeedbackEndSamuraiAll = false;
			}

			// Called after every target has been processed, so all effects queued by the handlers
			// play together.
			m_BattleMain.playEffectBufferAll();

			addMpMulti();
			calcHateControl();

			// Cached so that repeated calls in the same feedback cycle return the same value.
			m_actionFeedbackReturn = n_IsActionFeedbackEndSamuraiAll;

			return n_IsActionFeedbackEndSamuraiAll;
		}

		/// <summary>
		/// Applies a samurai's hit to one enemy slot. Returns true only when the enemy survives and
		/// is downed. A missing demo enemy or a missing model returns false before any HP changes.
		/// </summary>
		private bool actionFeedbackSamuraiEnemySingle(int index)
		{
			cEnemy n_Enemy = m_Enemy[index];
			bool r_IsDown = false;
			bool r_IsStun = false;

			if (m_BattleDemo.Enemy[index] == null)
			{
				return r_IsDown;
			}

			if (m_BattleDemo.Enemy[index].Object == null)
			{
				return r_IsDown;
			}

			var n_EnemyOrderUI = m_UIMain.GetEnemyOrder(index);

			// Queued before the hit test, so a miss still shows its damage effect.
			addDamageEffectForEnemyAuto(index);

			if (m_Hit[index])
			{
				addHate(m_ActorIndex, Constants.c_HateSingleAttack);

				// A critical or an element critical adds one to the all-attack gauge, and only one
				// even if both happened. The two bonus rates below are added separately.
				if (m_ElementCritical[index] || m_Critical[index])
				{
					addAllAttackCount(1);
				}

				if (m_ElementCritical[index])
				{
					addBonusRateWeak();
				}

				if (m_Critical[index])
				{
					addBonusRateCritical();
				}

				n_Enemy.HP -= m_Damage[index];

				// The debug flag adds the damage back, so HP ends where it started. The hit still
				// counts for hate and criticals.
				if (m_UIMain.DebugInfinityEnemy)
				{
					n_Enemy.HP += m_Damage[index];
				}

				// An enemy with down-avoidance clears its down flag before the checks below read
				// it.
				if (n_Enemy.checkBattleStatusAvoidDown())
				{
					m_Down[index] = false;
				}

				if (n_Enemy.IsDead)
				{
					// A kill records 2 in m_EnemyResult, hides the order UI and adds fatal hate.
					// r_IsDown stays false, so the method returns false even when the killing blow
					// was a down. m_LastActionIsDown keeps track of that case instead.
					m_EnemyResult[index] = 2;

					killEnemy(index);

					if (n_EnemyOrderUI != null)
					{
						n_EnemyOrderUI.Hide(0f);
					}

					addHate(m_ActorIndex, Constants.c_HateFatal);

					if (m_Down[index])
					{
						m_LastActionIsDown = true;
					}
				}
				else
				{
					if (m_Down[index])
					{
						r_IsDown = true;
					}

					if (m_Stun[index])
					{
						r_IsStun = true;
					}
				}

				// Down and stun are checked separately here, so a surviving enemy can be both
				// downed and stunned by one hit. The voice and the extra hate follow only when
				// downEnemy or stunEnemy returns true.
				if (r_IsDown)
				{
					addDamageEffectForEnemy(index, eDamageType.Down);

					if (downEnemy(index))
					{
						m_BattleMain.playKunoichiVoice(Constants.KUNOICHI_VOICE_ENEMYDOWN, eKunoichi.None);
						addHate(m_ActorIndex, Constants.c_HateDown);
					}
				}

				if (r_IsStun)
				{
					addDamageEffectForEnemy(index, eDamageType.Stun);

					if (stunEnemy(index))
					{
						m_BattleMain.playKunoichiVoice(Constants.KUNOICHI_VOICE_ENEMYDOWN, eKunoichi.None);
						addHate(m_ActorIndex, Constants.c_HateDown);
					}
				}

				clearGuardEnemy(index);
			}

			cPrefabControllerBattleUIEnemyStatus n_StatusUI = m_UIMain.GetEnemyStatus(index);
			n_StatusUI.SetHP(n_Enemy.HP, n_Enemy.HPMax);

			// The HP bar is always updated. It is shown only outside Multi mode, and only after a
			// hit on a surviving enemy.
			if ((m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi)
					&& m_Hit[index] && !n_Enemy.IsDead)
			{
				n_StatusUI.Show(0f);
			}

			if (n_EnemyOrderUI != null)
			{
				n_EnemyOrderUI.UpdateHPMP();
			}

			return r_IsDown;
		}

		/// <summary>
		/// Skips empty and dead slots, so an enemy killed earlier in the loop is not hit again.
		/// Returns true if any surviving enemy was downed. Each hit adds its own single-attack
		/// hate, and the all-attack hate is added once more after the loop.
		/// </summary>
		private bool actionFeedbackSamuraiEnemyAll()
		{
			bool r_IsDown = false;

			for (int i = 0; i < 5; i++)
			{
				cEnemy n_Enemy = m_Enemy[i];

				if (n_Enemy == null)
				{
					continue;
				}

				if (n_Enemy.IsDead)
				{
					continue;
				}

				bool n_IsDown = actionFeedbackSamuraiEnemySingle(i);

				if (n_IsDown)
				{
					r_IsDown = n_IsDown;
				}
			}

			addHate(m_ActorIndex, Constants.c_HateAllAttack);

			return r_IsDown;
		}

		/// <summary>
		/// Heals one samurai slot by m_Heal. If the healer is confused, the heal turns into an
		/// attack on that slot. Always returns false.
		/// </summary>
		private bool actionFeedbackSamuraiHeal(int index)
		{
			if (m_Player.Deck.getSamuraiOnReserve(m_ActorIndex).checkBattleStatusConfuse()
			  )
			{
				return actionFeedbackSamuraiAttackSamuraiSingle(index);
			}

			cSamurai n_Samurai = m_Player.Deck.getSamuraiOnReserve(index);
			var n_OrderUI = m_UIMain.GetSamuraiOrder(index);
			var n_TeamOrderUI = m_UIMain.GetSamuraiTeamOrder(index);

			if (m_Hit[index])
			{
				// A missing model returns early, which also skips the order UI refresh below.
				if (m_BattleDemo.Samurai[index].Object == null)
				{
					return false;
				}

				addHealEffectForSamurai(index);

				n_Samurai.HP += m_Heal;

				addHate(m_ActorIndex, Constants.c_HateSingleAttack);
			}

			if (n_OrderUI != null)
			{
				n_OrderUI.UpdateHPMP();
			}

			if (n_TeamOrderUI != null)
			{
				n_TeamOrderUI.UpdateHPMP();
			}

			return false;
		}

		/// <summary>
		/// Multi-mode heal. The heal amount is the negated damage value, so m_Damage of -300 sets
		/// m_Heal to 300. The raw damage value is what gets passed to the kunoichi HP UI update.
		/// </summary>
		private bool actionFeedbackSamuraiHealMulti(int index)
		{
			if (m_Hit[index])
			{
				m_Heal = -m_Damage[index];

				if (m_BattleDemo.Samurai[index].Object == null)
				{
					return false;
				}

				addHealEffectForSamurai(index);

				m_BattleMain.updateUIHPKunoichiMulti(index, m_Damage[index]);
			}

			return false;
		}
		/// <summary>
		/// Heals every living samurai in the five reserve slots. Each heal adds single-attack hate,
		/// and all-attack hate is added once at the end.
		/// </summary>
		private bool actionFeedbackSamuraiHealAll()
		{
			for (int i = 0; i < 5; i++)
			{
				cSamurai n_Samurai = m_Player.Deck.getSamuraiOnReserve(i);

				if (n_Samurai == null)
				{
					continue;
				}

				if (n_Samurai.IsDead)
				{
					continue;
				}

				actionFeedbackSamuraiHeal(i);
			}

			addHate(m_ActorIndex, Constants.c_HateAllAttack);

			return false;
		}

		/// <summary>
		/// Unlike the single-player loop, this calls the Multi heal for all five slots with no null
		/// or death check; unhit slots are skipped inside by m_Hit.
		/// </summary>
		private bool actionFeedbackSamuraiHealAllMulti()
		{
			for (int i = 0; i < 5; i++)
			{
				actionFeedbackSamuraiHealMulti(i);
			}

			return false;
		}

		/// <summary>
		/// Applies a hit from a samurai to a samurai slot, used when a confused healer attacks. It
		/// mirrors the enemy-on-samurai path but plays no down voice. Always returns false.
		/// </summary>
		private bool actionFeedbackSamuraiAttackSamuraiSingle(int index)
		{
			bool r_IsDown = false;
			bool r_IsStun = false;

			var n_Samurai = m_Player.Deck.getSamuraiOnReserve(index);

			if (m_BattleDemo.Samurai[index].Object == null)
			{
				return false;
			}

			var n_OrderUI = m_UIMain.GetActorOrder(index);
			var n_TeamOrderUI = m_UIMain.GetSamuraiTeamOrder(index);

			// The target's current Down state is passed in, so the damage effect can reflect a
			// samurai who is already down.
			addDamageEffectForSamuraiAuto(index, n_Samurai.Down);

			if (m_Hit[index])
			{
				// At most one gauge point is added per hit, since the else-if never counts both
				// kinds of critical.
				if (m_ElementCritical[index])
				{
					addAllAttackCount(1);
				}
				else if (m_Critical[index])
				{
					addAllAttackCount(1);
				}

				n_Samurai.HP -= m_Damage[index];

				// Debug modes restore the damage. The reserve-samurai mode does this only for
				// slots where isDebugReserveSamuraiHit is false.
				if (m_UIMain.DebugInfinitySamurai)
				{
					n_Samurai.HP += m_Damage[index];
				}
				else if (m_UIMain.DebugReserveSamurai && !isDebugReserveSamuraiHit(index))
				{
					n_Samurai.HP += m_Damage[index];
				}

				if (n_Samurai.checkBattleStatusAvoidDown())
				{
					m_Down[index] = false;
				}

				// Being hit halves the target's hate with integer division, so 37 becomes 18. A
				// kill below sets it to 0.
				m_SamuraiHate[index] = m_SamuraiHate[index] / 2;

				if (n_Samurai.IsDead)
				{
					// Burst and down are reset on the demo side before clearStatus and
					// killSamurai, so the dead samurai's model leaves those states first.
					if (n_Samurai.Burst)
					{
						m_BattleDemo.resetBurstSamurai(index);
					}


					if (n_Samurai.Down)
					{
						m_BattleDemo.resetDownSamurai(index);
					}

					n_Samurai.clearStatus(true);

					killSamurai(index);

					if (n_OrderUI != null)
					{
						n_OrderUI.Hide(0f);
					}

					m_SamuraiHate[index] = 0;

					if (m_Down[index])
					{
						m_LastActionIsDown = true;
					}
				}
				else
				{
					// Down takes precedence over stun, so a hit that does both only downs the
					// target.
					if (m_Down[index])
					{
						r_IsDown = true;
					}
					else if (m_Stun[index])
					{
						r_IsStun = true;
					}
				}

				if (r_IsDown)
				{
					addDamageEffectForSamurai(index, eDamageType.Down);

					downSamurai(index);
				}

				if (r_IsStun)
				{
					addDamageEffectForSamurai(index, eDamageType.Stun);

					stunSamurai(index);
				}

				clearGuardSamurai(index);
			}

			if (n_OrderUI != null)
			{
				n_OrderUI.UpdateHPMP();
			}

			if (n_TeamOrderUI != null)
			{
				n_TeamOrderUI.UpdateHPMP();
			}

			return false;
		}

		/// <summary>
		/// Multi-mode hit on a samurai slot. It sends only the HP loss to the kunoichi UI and then
		/// starts the skill cut-in coroutine, which runs whether the attack hit or missed. Always
		/// returns false.
		/// </summary>
		private bool actionFeedbackSamuraiAttackSamuraiSingleMulti(int index)
		{
			if (m_BattleDemo.Samurai[index] == null)
			{
				return false;
			}

			if (m_BattleDemo.Samurai[index].Object == null)
			{
				return false;
			}

			addDamageEffectForSamuraiAuto(index, false);//確実にガード可

			if (m_Hit[index])
			{
				int n_HPLower = m_Damage[index];

				m_BattleMain.updateUIHPKunoichiMulti(index, n_HPLower);
			}

			//続けて、スキルカットインを表示
			cGameManager.StartCoroutine(m_BattleMain.playSkillCutInMulti(index));

			return  false;
		}

		/// <summary>
		/// Applies an enemy's hit to one samurai slot, with the same HP, debug, hate, death and
		/// down/stun rules as the samurai-on-samurai handler. It also plays the samurai-down voice
		/// when downSamurai returns true. Always returns false, so the all-samurai flag in
		/// actionFeedback does not come from here.
		/// </summary>
		private bool actionFeedbackEnemySamuraiSingle(int index)
		{
			bool r_IsDown = false;
			bool r_IsStun = false;

			if (m_BattleDemo.Samurai[index].Object == null)
			{
				return false;
			}

			var n_Samurai = m_Player.Deck.getSamuraiOnReserve(index);
			var n_OrderUI = m_UIMain.GetActorOrder(index);
			var n_TeamOrderUI = m_UIMain.GetSamuraiTeamOrder(index);

			// Sets up the damage effect before the hit test, so misses are shown as well.
			addDamageEffectForSamuraiAuto(index, n_Samurai.Down);

			if (m_Hit[index])
			{
				n_Samurai.HP -= m_Damage[index];

				if (m_UIMain.DebugInfinitySamurai)
				{
					n_Samurai.HP += m_Damage[index];
				}
				else if (m_UIMain.DebugReserveSamurai && !isDebugReserveSamuraiHit(index))
				{
					n_Samurai.HP += m_Damage[index];
				}

				if (n_Samurai.checkBattleStatusAvoidDown())
				{
					m_Down[index] = false;
				}

				m_SamuraiHate[index] = m_SamuraiHate[index] / 2;

				if (n_Samurai.IsDead)
				{
					if (n_Samurai.Burst)
					{
						m_BattleDemo.resetBurstSamurai(index);
					}


					if (n_Samurai.Down)
					{
						m_BattleDemo.resetDownSamurai(index);
					}

					n_Samurai.clearStatus(true);

					killSamurai(index);

					if (n_OrderUI != null)
					{
						n_OrderUI.Hide(0f);
					}

					m_SamuraiHate[index] = 0;

					if (m_Down[index])
					{
						m_LastActionIsDown = true;
					}
				}
				else
				{
					if (m_Down[index])
					{
						r_IsDown = true;
					}
					else if (m_Stun[index])
					{
						r_IsStun = true;
					}
				}

				if (r_IsDown)
				{
					addDamageEffectForSamurai(index, eDamageType.Down);

					if (downSamurai(index))
					{
						m_BattleMain.playKunoichiVoice(Constants.KUNOICHI_VOICE_SAMURAIDOWN_R, eKunoichi.None);
					}
				}
				else if (r_IsStun)
				{
					addDamageEffectForSamurai(index, eDamageType.Stun);

					stunSamurai(index);
				}

				clearGuardSamurai(index);
			}

			if (n_OrderUI != null)
			{
				n_OrderUI.UpdateHPMP();
			}

			if (n_TeamOrderUI != null)
			{
				n_TeamOrderUI.UpdateHPMP();
			}

			return false;
		}

		/// <summary>
		/// Multi-mode enemy hit on a samurai. The down bubble comes only from a critical or an
		/// element critical, and only if the kunoichi was not already down before this hit. m_Down
		/// and m_Stun are not read.
		/// </summary>
		private bool actionFeedbackEnemySamuraiSingleMulti(int index)
		{
			if (m_BattleDemo.Samurai[index] == null)
			{
				return false;
			}

			if (m_BattleDemo.Samurai[index].Object == null)
			{
				return false;
			}

			// The down state is read before the hit is applied. The same value decides both the
			// damage effect and whether a new down is shown.
			bool n_BeforeIsDown = m_BattleMain.isDownKunoichiMulti(index);

			var tmpDown = n_BeforeIsDown;//Multiでは僚機画面のみでなく、Cutinでタイミングずらしても自機にダウン吹き出しを出さない

			addDamageEffectForSamuraiAuto(index, tmpDown);//確実にガード可

		if (m_Hit[index])
			{
				//僚機画面側処理
				bool n_FukidashiFlag = false;
				int n_HPLower = m_Damage[index];
				if (m_ElementCritical[index])
				{
					n_FukidashiFlag = !tmpDown;
				}
				else if (m_Critical[index])
				{
					n_FukidashiFlag = !tmpDown;
				}


				// Marks the down both on the demo model and in the Multi-mode down state, so a
				// later hit in the same action sees the kunoichi as already down.
				if (n_FukidashiFlag)
				{
					m_BattleDemo.DownSamurai(index);
					m_BattleMain.setDownKunoichiMulti(index, true);
					addDamageEffectForSamurai(index, eDamageType.Down);
				}
			
				m_BattleMain.updateUIHPKunoichiMulti(index, n_HPLower);
			}
			

			//続けて、スキルカットインを表示
			cGameManager.StartCoroutine(m_BattleMain.playSkillCutInMulti(index));

			return false;
		}

		/// <summary>
		/// Hits every living samurai in the five reserve slots. Because the single handler always
		/// returns false, this also returns false.
		/// </summary>
		private bool actionFeedbackEnemySamuraiAll()
		{
			bool r_IsDown = false;

			for (int i = 0; i < 5; i++)
			{
				cSamurai n_Samurai = m_Player.Deck.getSamuraiOnReserve(i);

				if (n_Samurai == null)
				{
					continue;
				}

				if (n_Samurai.IsDead)
				{
					continue;
				}

				bool n_IsDown = actionFeedbackEnemySamuraiSingle(i);

				if (n_IsDown)
				{
					r_IsDown = n_IsDown;
				}
			}

			return r_IsDown;
		}

		/// <summary>
		/// Runs the Multi handler on all five slots with no null or death check; missing demo slots
		/// return early inside it.
		/// </summary>
		private bool actionFeedbackEnemySamuraiAllMulti()
		{
			for (int i = 0; i < 5; i++)
			{
				actionFeedbackEnemySamuraiSingleMulti(i);
			}

			return false;
		}

		/// <summary>
		/// Heals one enemy slot by m_Heal. If the acting enemy is confused, the heal becomes an
		/// attack on that slot. Always returns false.
		/// </summary>
		private bool actionFeedbackEnemyHeal(int index)
		{
			cEnemy n_Enemy = m_Enemy[index];

			if (m_Enemy[m_ActorIndex].checkBattleStatusConfuse()
			)
			{
				return actionFeedbackEnemyAttackEnemySingle(index);
			}

			cPrefabControllerBattleUIOrderItem n_OrderUI = m_UIMain.GetEnemyOrder(index);

			if (m_Hit[index])
			{
				if (m_BattleDemo.Enemy[index].Object == null)
				{
					return false;
				}

				addHealEffectForEnemy(index);

				n_Enemy.HP += m_Heal;
			}

			var n_StatusUI = m_UIMain.GetEnemyStatus(index);
			n_StatusUI.SetHP(n_Enemy.HP, n_Enemy.HPMax);

			// The status bar is shown only after a hit that leaves the enemy alive.
			if (m_Hit[index] && !n_Enemy.IsDead)
			{
				n_StatusUI.Show(0f);
			}

			if (n_OrderUI != null)
			{
				n_OrderUI.UpdateHPMP();
			}

			return false;
		}

		/// <summary>
		/// Any action whose icon is not Heal is handled here as damage to the enemy slot. Down is
		/// considered only on a critical or an element critical, no stun is applied, the debug
		/// restore is skipped and the order UI is neither hidden nor refreshed. A real heal turns
		/// the negated damage into m_Heal and goes through actionFeedbackEnemyHeal, confusion check
		/// included.
		/// </summary>
		private bool actionFeedbackEnemyHealMulti(int index)
		{
			//ダメージ計算
			if(EnemyActionData.Icon != eCommandActionIcon.Heal)
			{
				cEnemy n_Enemy = m_Enemy[index];

				bool r_IsDown = false;

				if (m_BattleDemo.Enemy[index] == null)
				{
					return r_IsDown;
				}

				if (m_BattleDemo.Enemy[index].Object == null)
				{
					return r_IsDown;
				}


				addDamageEffectForEnemyAuto(index);

				if (m_Hit[index])
				{
					if (m_ElementCritical[index])
					{
						if (n_Enemy.checkBattleStatusAvoidDown())
						{
							m_Down[index] = false;
						}

						if (m_Down[index])
						{
							r_IsDown = true;

							addDamageEffectForEnemy(index, eDamageType.Down);
						}
					}
					else if (m_Critical[index])
					{
						if (n_Enemy.checkBattleStatusAvoidDown())
						{
							m_Down[index] = false;
						}

						if (m_Down[index])
						{
							r_IsDown = true;

							addDamageEffectForEnemy(index, eDamageType.Down);
						}
					}

					// HP is reduced after the down effect is queued. An enemy killed by this hit
					// can still return true when the hit was a down.
					n_Enemy.HP -= m_Damage[index];

					if (n_Enemy.IsDead)
					{
						killEnemy(index);
					}
				}

				var n_StatusUI = m_UIMain.GetEnemyStatus(index);
				n_StatusUI.SetHP(n_Enemy.HP, n_Enemy.HPMax);

				return r_IsDown;
			}

			//ダメージを計算し、ガード者に回復
			m_Heal = -m_Damage[index];

			return actionFeedbackEnemyHeal(index);
		}

		/// <summary>
		/// Both enemy heal loops skip null and dead slots, so a dead enemy is never healed back.
		/// </summary>
		private bool actionFeedbackEnemyHealAll()
		{
			for (int i = 0; i < 5; i++)
			{
				cEnemy n_Enemy = m_Enemy[i];

				if (n_Enemy == null)
				{
					continue;
				}

				if (n_Enemy.IsDead)
				{
					continue;
				}

				actionFeedbackEnemyHeal(i);
			}

			return false;
		}

		private bool actionFeedbackEnemyHealAllMulti()
		{
			for (int i = 0; i < 5; i++)
			{
				cEnemy n_Enemy = m_Enemy[i];

				if (n_Enemy == null)
				{
					continue;
				}

				if (n_Enemy.IsDead)
				{
					continue;
				}

				actionFeedbackEnemyHealMulti(i);
			}

			return false;
		}

		/// <summary>
		/// Applies an enemy's hit to another enemy slot, used when a confused enemy heals. Returns
		/// whether the enemy was downed.
		/// </summary>
		private bool actionFeedbackEnemyAttackEnemySingle(int index)
		{
			cEnemy n_Enemy = m_Enemy[index];
			bool r_IsDown = false;
			bool r_IsStun = false;

			if (m_BattleDemo.Enemy[index].Object == null)
			{
				return r_IsDown;
			}

			var n_EnemyOrderUI = m_UIMain.GetEnemyOrder(index);

			addDamageEffectForEnemyAuto(index);

			if (m_Hit[index])
			{
				// Down-avoidance clears m_Down first, so neither down check below can set r_IsDown
				// for an enemy that avoids downs.
				if (n_Enemy.checkBattleStatusAvoidDown())
				{
					m_Down[index] = false;
				}

				if (m_ElementCritical[index])
				{
					if (m_Down[index])
					{
						r_IsDown = true;
					}
				}
				else if (m_Critical[index])
				{
					if (m_Down[index])
					{
						r_IsDown = true;
					}
				}

				n_Enemy.HP -= m_Damage[index];

				if (m_UIMain.DebugInfinityEnemy)
				{
					n_Enemy.HP += m_Damage[index];
				}

				if (n_Enemy.IsDead)
				{
					killEnemy(index);

					if (n_EnemyOrderUI != null)
					{
						n_EnemyOrderUI.Hide(0f);
					}
				}
				else if (m_Down[index] && !n_Enemy.checkBattleStatusAvoidDown())
				{
					r_IsDown = true;
				}
				else if (m_Stun[index])
				{
					r_IsStun = true;
				}

				// The down or stun effect is queued before downEnemy or stunEnemy runs, and the
				// return value of those calls is ignored here.
				if (r_IsDown)
				{
					addDamageEffectForEnemy(index, eDamageType.Down);

					downEnemy(index);
				}
				else if (r_IsStun)
				{
					addDamageEffectForEnemy(index, eDamageType.Stun);

					stunEnemy(index);
				}

				clearGuardEnemy(index);
			}

			var n_StatusUI = m_UIMain.GetEnemyStatus(index);
			n_StatusUI.SetHP(n_Enemy.HP, n_Enemy.HPMax);

			if (m_Hit[index] && !n_Enemy.IsDead)
			{
				n_StatusUI.Show(0f);
			}

			if (n_EnemyOrderUI != null)
			{
				n_EnemyOrderUI.UpdateHPMP();
			}

			return r_IsDown;
		}

	}
}
