/*
 * Applies what happens after an action in the battle calculation. It covers reflected damage,
 * absorption or "invalid" feedback sent back to the actor, counts of the living, one-time bonus
 * rates, turn-order changes, automatic enemy targeting, forced-action recalculation, timed
 * battle-status and regeneration updates, and intimacy-based cooperation rolls. The actor is named
 * by m_ActorSide plus m_ActorIndex. Flat arrays such as m_Performed hold samurai in slots 0–4 and
 * enemies at 5 plus their index, while per-target arrays such as m_Damage, m_Down and m_Stun use
 * 0–4. calcCooperation must run before feedbackCooperationA/C and the Cooperation properties,
 * because they only read the results it stores.
 */
namespace Samurai.App.Battle
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Constants = Samurai.App.Common.Constants;
	using eBattleStatus = Samurai.App.Common.eBattleStatus;
	using eCommandAction = Samurai.App.Common.eCommandAction;
	using eTimingSkillEffectEnd = Samurai.App.Common.eTimingSkillEffectEnd;
	using eTTY = Samurai.eTTY;
	using Debug = Samurai.Debug;

	public partial class cBattleCalc : Samurai.ThreeD.aBattleCalcBase
	{
		/// <summary>
		/// Orders enemy slot indices by current HP, lowest first. A null slot counts as 0 HP.
		/// getAutoAttackTarget uses it so that element 0 of its sorted list is the weakest
		/// candidate.
		/// </summary>
		public class cCompareEnemyHP : IComparer
		{
			private cBattleCalc m_bc;
			public cCompareEnemyHP(cBattleCalc bc)
			{
				m_bc = bc;
			}
			int IComparer.Compare(object x, object y)
			{
				Common.cEnemy ex = m_bc.Enemy[(int)x];
				Common.cEnemy ey = m_bc.Enemy[(int)y];
				int hpX = (ex != null) ? ex.HP : 0;
				int hpY = (ey != null) ? ey.HP : 0;
				return (hpX - hpY);
			}
		}
		// 反射ダメージを行動者に与える
		private void FeedbackReflexDamage()
		{
			// m_ActorIndex is a slot within the actor's own side, so it indexes the reserve deck
			// or m_Enemy depending on m_ActorSide.
			int n = m_ActorIndex;

			if (m_ActorSide == eActorSide.Actor)
			{
				Common.cSamurai s = m_Player.Deck.getSamuraiOnReserve(n);
				if (s == null)
				{
					return;
				}
				if (s.IsDead)
				{
					return;
				}

				// The damage popup is queued before HP changes, so it always shows the full
				// m_ReflexDamage even if the debug flags below put the HP back.
				addDamageEffectForSamurai(n, eDamageType.Normal, m_ReflexDamage);
				s.HP -= m_ReflexDamage;

				// With the debug flags set, the HP loss is undone after the effect has played. The
				// reserve flag only spares a samurai for whom isDebugReserveSamuraiHit returns
				// false.
				if (m_UIMain.DebugInfinitySamurai)
				{
					s.HP += m_ReflexDamage;
				}
				else if (m_UIMain.DebugReserveSamurai && !isDebugReserveSamuraiHit(n))
				{
					s.HP += m_ReflexDamage;
				}

				// Taking reflected damage halves the samurai's hate. For example, 40 becomes 20,
				// and integer division truncates 5 to 2.
				m_SamuraiHate[n] /= 2;

				// Both UI items are fetched before the death handling so the order item can be
				// hidden and both gauges refreshed afterwards. Either one may be null.
				cPrefabControllerBattleUIOrderItem item1 = m_UIMain.GetActorOrder(n);
				cPrefabControllerBattleUIOrderItem item2 = m_UIMain.GetSamuraiTeamOrder(n);

				if (s.IsDead)
				{
					// A samurai that dies while downed has its down state reset in the demo before
					// statuses are cleared and the death is recorded.
					if (s.Down)
					{
						m_BattleDemo.resetDownSamurai(n);
					}
					s.clearStatus(true);
					killSamurai(n);

					//ダミーキャラ対応
					if (item1 != null)
					{
						item1.Hide(0.0f);
					}

					m_SamuraiHate[n] = 0;
				}

				if (item1 != null)
				{
					item1.UpdateHPMP(false, false);
				}
				if (item2 != null)
				{
					item2.UpdateHPMP(false, false);
				}
			}
			else
			{
				Common.cEnemy e = m_Enemy[n];
				if (e == null)
				{
					return;
				}
				if (e.IsDead)
				{
					return;
				}

				addDamageEffectForEnemy(n, eDamageType.Normal, m_ReflexDamage);

				cPrefabControllerBattleUIOrderItem item = m_UIMain.GetActorOrder(n);

				e.HP -= m_ReflexDamage;

				if (m_UIMain.DebugInfinityEnemy)
				{
					e.HP += m_ReflexDamage;
				}

				if(e.IsDead)
				{
					killEnemy(n);

					//ダミーキャラ対応
					if (item != null)
					{
						item.Hide(0.0f);
					}

					// When the reflected damage kills the enemy actor, the fatal hate constant is
					// passed to addHate for the same slot index.
					addHate(m_ActorIndex, Constants.c_HateFatal);
				}

				// UIの体力ゲージ更新
				if (item != null)
				{
					item.UpdateHPMP(false, false);
				}

				// UIの下部の体力ゲージ更新
				cPrefabControllerBattleUIEnemyStatus ces = m_UIMain.GetEnemyStatus(n);
				// The bottom status bar is refreshed with the new HP against HPMax for this enemy
				// slot.
				ces.SetHP(e.HP, e.HPMax);
			}
		}

		// 吸収した分を行動者に回復させる.
		private void FeedbackReflexToAbsorption()
		{
			int n = m_ActorIndex;

			if (m_ActorSide == eActorSide.Actor)
			{
				// Unlike the damage path, this looks the samurai up with getSamurai rather than
				// getSamuraiOnReserve.
				Common.cSamurai s = m_Player.Deck.getSamurai(n);
				if (s == null)
				{
					return;
				}
				if (s.IsDead)
				{
					return;
				}

				// Only the absorbed amount is added and shown. No upper clamp to a maximum happens
				// in this method.
				addAbsorptionEffectForSamurai(n, m_ReflexToAbsorption);
				s.HP += m_ReflexToAbsorption;

				cPrefabControllerBattleUIOrderItem item1 = m_UIMain.GetActorOrder(n);
				cPrefabControllerBattleUIOrderItem item2 = m_UIMain.GetSamuraiTeamOrder(n);

				// 順序表示のステータス更新
				if (item1 != null)
				{
					item1.UpdateHPMP(false, false);
				}

				// 下部のステータス更新
				if (item2 != null)
				{
					item2.UpdateHPMP(false, false);
				}
			}
			else
			{
				Common.cEnemy e = m_Enemy[n];
				if (e == null)
				{
					return;
				}
				if (e.IsDead)
				{
					return;
				}

				addAbsorptionEffectForEnemy(n, m_ReflexToAbsorption);

				// UIの順序ゲージ更新
				cPrefabControllerBattleUIOrderItem item = m_UIMain.GetActorOrder(n);

				e.HP += m_ReflexToAbsorption;

				if (m_UIMain.DebugInfinityEnemy)
				{
					e.HP += m_ReflexToAbsorption;
				}

				if (item != null)
				{
					item.UpdateHPMP(false, false);
				}

				// UIの下部の体力ゲージ更新
				cPrefabControllerBattleUIEnemyStatus ces = m_UIMain.GetEnemyStatus(n);
				ces.SetHP(e.HP, e.HPMax);
			}
		}

		// 行動者に無効ダメージ表示を出す.
		private void FeedbackReflexToInvalid()
		{
			// Only a display effect is added here. Neither HP nor any other state of the actor
			// changes.
			int n = m_ActorIndex;

			if (m_ActorSide == eActorSide.Actor)
			{
				Common.cSamurai s = m_Player.Deck.getSamurai(n);
				if (s == null)
				{
					return;
				}
				if (s.IsDead)
				{
					return;
				}

				addDamageEffectForSamurai(n, eDamageType.Invalid);
			}
			else
			{
				Common.cEnemy e = m_Enemy[n];
				if (e == null)
				{
					return;
				}
				if (e.IsDead)
				{
					return;
				}

				addDamageEffectForEnemy(n, eDamageType.Invalid);
			}
		}

		// 生存侍数を返す
		private int getAliveSamuraiCount()
		{
			int n = 0;

			// Checks the five reserve slots 0–4 and counts the ones holding a living samurai.
			// Empty slots are skipped.
			for (int i = 0; i < 5; i++)
			{
				Common.cSamurai s = m_Player.Deck.getSamuraiOnReserve(i);
				if (s != null)
				{
					if (!s.IsDead)
					{
						n++;
					}
				}
			}

			return n;
		}

		// 生存敵数を返す
		private int getAliveEnemyCount()
		{
			int n = 0;

			foreach (Common.cEnemy e in m_Enemy)
			{
				if (e != null)
				{
					if (!e.IsDead)
					{
						n++;
					}
				}
			}

			return n;
		}

		//やられモーションのアクションをスリップダウンで書き換えるか
		public bool feedbackSlipDown()
		{
			// Returns false and does nothing unless m_SlipDown is set. Otherwise it downs the
			// actor on its own side and returns true, so the caller can swap the hit motion for a
			// slip-down.
			if (m_SlipDown == false) return false;

			if (m_ActorSide == eActorSide.Actor)
			{
				downSamurai(m_ActorIndex);
			}
			else
			{
				downEnemy(m_ActorIndex);
			}

			return true;
		}

		//全部攻撃
		private void addBonusRateAllAttack()
		{
			// The flag keeps this bonus from being added to m_BonusRate more than once while it
			// stays set. The two methods below follow the same pattern.
			if (m_isAllAttackBonusAdded) return;

			m_BonusRate += BC.BonusRateAllAttack;
			m_isAllAttackBonusAdded = true;
		}

		//弱点属性攻撃
		private void addBonusRateWeak()
		{
			if (m_isWeakBonusAdded) return;

			m_BonusRate += BC.BonusRateWeak;
			m_isWeakBonusAdded = true;
		}

		//クリティカル
		private void addBonusRateCritical()
		{
			if (m_isCriticalBonusAdded) return;

			m_BonusRate += BC.BonusRateCritical;
			m_isCriticalBonusAdded = true;
		}

		//くのいちキャラクターの親密度レベル取得
		public int getIntimacy()
		{
			// 侍側が行動者ならば
			if (ActorSide == eActorSide.Actor)
			{
				// Only a samurai actor has an intimacy level. An enemy actor, or an empty deck
				// slot, yields 0.
				Common.cSamurai sam = m_GameParamManager.Player.Deck.getSamurai(ActorIndex);
				if (sam != null)
				{
					return m_GameParamManager.Player.Kunoichi.GetIntimacyLevel(sam.UniqueId);
				}
			}
			return 0;
		}


		//追撃すべきくのいちがいるか
		public bool readyPursuit()
		{
			// A pursuit is pending exactly while m_KunoichiPursuit holds a value, and clearPursuit
			// cancels it by nulling it.
			bool ret = (m_KunoichiPursuit != null);

			return ret;
		}

		//追撃くのいちの設定を解除
		public void clearPursuit()
		{
			m_KunoichiPursuit = null;
		}



		//行動が終了した後の関数
		    #region モード
		public void performedActor(int index)
		{
			// Moves the actor `index` forward so it acts at the current turn position. It searches
			// the 10-slot turn array, and if `index` is missing (target -1) or already at or
			// before the turn, nothing changes.
			int turn = m_ActorTurn;
			int target = -1;
			for (var i = 0; i < 5 * 2; i++)
			{
				if (index == m_ActorTurnArray[i])
				{
					target = i;
					break;
				}
			}
			if (turn >= target) return;

			//行動者が行動する順番を詰める
			for (int i = target - 1; i >= turn; i--)
			{
				// The entries from turn to target-1 shift back by one to fill the gap. For
				// example, with [3,7,1,8], turn 1 and index 8, the result is [3,8,7,1], and each
				// moved slot's UI entry is redrawn.
				m_ActorTurnArray[i + 1] = m_ActorTurnArray[i];

				//(行動順を詰めた分) 順番表示の内容が詰まった分をずらす
				int pos = i + 1;
				m_UIMain.SetActorOrder(m_ActorTurnArray[pos], pos, false);
			}

			//行動する順番を設定
			m_ActorTurnArray[turn] = index;

			//カーソルを現在順位の位置にもってくる
			m_UIMain.SetOrderCursor(turn);
			m_UIMain.SetActorOrder(index, turn, false);

			Debug.Log(eTTY.Battle, "m_ActorTurnArray:" + m_ActorTurnArray[0] + "," + m_ActorTurnArray[1] + "," + m_ActorTurnArray[2]
+ "," + m_ActorTurnArray[3] + "," + m_ActorTurnArray[4] + "," + m_ActorTurnArray[5]
+ "," + m_ActorTurnArray[6] + "," + m_ActorTurnArray[7]);

			// The moved actor is recorded in m_actorSkipIndex.
			m_actorSkipIndex = index;
		}

		//うつものが決まっていない敵用。ランダムで選ぶ
		public int getAutoAttackTarget()
		{
			// The first pass keeps only living enemies that the current command can actually
			// affect. Enemies immune to buffs, damage or physical hits under the relevant flags
			// are dropped, as are those that reflect or absorb the command's element.
			var aliveList = new ArrayList();
			for (var i = 0; i < Enemy.Length; i++)
			{
				Common.cEnemy e = Enemy[i];
				if (e == null) continue;

				//死んでいる奴は除外
				if (e.IsDead) continue;

				//弱体にならない奴は除外
				if (m_CommandActionData.EnableBuff)
				{
					if (e.getBattleStatusAntiPhysicalRate() <= 0.0f)
					{
						continue;
					}
				}

				//ダメージ無効化を持つ者は除外
				if (m_CommandActionData.EnableInvalidDamage)
				{
					if (e.checkBattleStatusInvalidDamage()) continue;
				}

				//物理ダメージ無効化を持つ者は除外
				if (m_CommandActionData.EnableInvalidPhysical)
				{
					if (e.checkBattleStatusInvalidPhysical()) continue;
				}

				//リフレクト対象のモノは対象外
				if (e.checkReflexElement(m_CommandActionData.Element)) continue;

				//吸収対象のモノは対象外
				if (e.checkAbsorptionElement(m_CommandActionData.Element)) continue;


				aliveList.Add(i);
			}

			// After sorting by ascending HP, targets are picked in priority order. A downed enemy
			// that is not stunned comes first, then any stunned enemy, then the lowest-HP
			// candidate. Within each tier, lower HP wins.
			aliveList.Sort(new cCompareEnemyHP(this));

			if (aliveList.Count>0)
			{
				//ダウンして怯んでない奴がいれば優先して攻撃
				foreach (int ei in aliveList)
				{
					Common.cEnemy e = Enemy[ei];
					if (e.Down && !e.Stun)
					{
						return ei;
					}
				}

				//それ以外で怯んでる奴がいるならそいつを優先して攻撃
				foreach (int ei in aliveList)
				{
					Common.cEnemy e = Enemy[ei];
					if (e.Stun)
					{
						return ei;
					}
				}


				//HPが一番少ない奴を攻撃
				return (int)aliveList[0];
			}

			// 条件を満たす者がいなければ生存している者からランダムに選ぶ
			aliveList = new ArrayList();
			// This fallback runs only when every living enemy was filtered out. It then ignores
			// the command-based filters entirely.
			for (var i = 0; i < Enemy.Length; i++)
			{
				Common.cEnemy e = Enemy[i];
				if (e == null) continue;

				//死んでいる奴は除外
				if (e.IsDead) continue;


				aliveList.Add(i);
			}

			if (aliveList.Count > 0)
			{
				int rand;
				// The integer overload of Random.Range excludes its maximum, so this picks an
				// index from 0 to Count-1.
				rand = UnityEngine.Random.Range(0, aliveList.Count);
				return (int)aliveList[rand];
			}

			Debug.LogError("no target");
			// Returns -1 only when no living enemy exists at all.
			return -1;
		}

		//強制行動時再計算
		public void recalcAction(bool isSamurai, int index)
		{
			// Per-target results are reset before the alive checks, so even a dead or empty target
			// has its stale values cleared.
			clearBeforeRecalc(index);

			if (isSamurai)
			{
				Common.cSamurai s = m_Player.Deck.getSamuraiOnReserve(index);
				if (s == null)
				{
					return;
				}
				if (s.IsDead)
				{
					return;
				}
			}
			else
			{
				Common.cEnemy e = m_Enemy[index];
				if (e == null)
				{
					return;
				}
				if (e.IsDead)
				{
					return;
				}
			}

			// The calc routine is chosen by the actor's side and the target's side. For example, a
			// samurai actor hitting an enemy uses calcActionSamuraiEnemySingle, and an enemy actor
			// hitting a samurai uses calcActionEnemySamuraiSingle.
			bool success = true;

			if (m_ActorSide == eActorSide.Actor)
			{
				if (!isSamurai)
				{
					calcActionSamuraiEnemySingle(index, success);
				}
				else
				{
					calcActionSamuraiPartySingle(index, success);
				}
			}
			else
			{
				if (!isSamurai)
				{
					calcActionEnemyAttackEnemySingle(index, success);
				}
				else
				{
					calcActionEnemySamuraiSingle(index, success);
				}
			}
		}

		//侍
		public void recalcActionForSamurai(int index)
		{
			recalcAction(true, index);
		}

		public void recalcActionForSamurai(Common.cSamurai samurai)
		{
			// Converts the object to its slot with getSamuraiIndex and recalculates that slot as a
			// samurai target.
			recalcActionForSamurai(getSamuraiIndex(samurai));
		}

		//敵
		public void recalcActionForEnemy(int index)
		{
			recalcAction(false, index);
		}

		public void recalcActionForEnemy(Common.cEnemy enemy)
		{
			recalcActionForEnemy(getEnemyIndex(enemy));
		}

		//ダメージ計算処理再開前にリセットしておくべきパラメータをリセットする
		public void clearBeforeRecalc(int index)
		{
			// Only target slots 0–4 are valid. Any other index returns without clearing anything.
			if (index < 0 || index >= 5) return;

			// The index's hit flag is cleared in every support-hit entry so the recalculation
			// starts without earlier hits.
			foreach (cSupportHit sph in m_SupportHitArray)
			{
				sph.Hit[index] = false;
			}

			m_Damage[index] = 0;
			m_Critical[index] = false;
			m_ElementCritical[index] = false;
			m_ResistElementRate[index] = 0.0f;
			m_Down[index] = false;
			m_Stun[index] = false;
			m_Break[index] = false;
		}


		// --------------------
		//戦闘員死亡
		private void killSamurai(int index)
		{
			// The samurai is marked dead and performed, its demo model gets SetDead with 0.5, and
			// the death voice is played for that deck slot.
			m_SamuraiDead[index] = true;

			m_BattleDemo.Samurai[index].SetDead(false, 0.5f);

			m_Performed[index] = true;

			// 死亡ボイス
			m_BattleMain.playSamuraiVoiceDeckID(Constants.SAMURAI_VOICE_DEAD, index);
		}

		//敵死亡
		private void killEnemy(int index)
		{
			// 死亡モーションを再生 と　0.5秒後に更新
			m_BattleDemo.Enemy[index].SetDead(false, 0.5f);

			// 死亡状態に
			m_Enemy[index] = null;
			m_EnemyResult[index] = 2;

			// Enemies occupy m_Performed from offset 5, so enemy 2 marks m_Performed[7].
			m_Performed[5 + index] = true;
		}




		//アクターのバトルステータスを、指定したタイミングで更新する
		public void updateBattleStatusActor(eTimingSkillEffectEnd timing)
		{
			Common.cBattleActor actor = null;
			// m_Performer values below 5 are samurai reserve slots, and higher values are enemies
			// at m_Performer-5. The actor is passed as both the owner and the argument of its own
			// update.
			if (m_Performer < 5)
			{
				int samuraiIndex = m_Performer;
				Common.cSamurai s = m_Player.Deck.getSamuraiOnReserve(samuraiIndex);
				if (s != null)
				{
					actor = s;
				}
			}
			else
			{
				int enemyIndex = m_Performer - 5;
				Common.cEnemy e = m_Enemy[enemyIndex];
				if (e != null)
				{
					actor = e;
				}
			}

			if (actor == null)
			{
				return;
			}
			actor.UpdateBattleStatus(timing, actor);
		}

		// 全てのキャラクターのバトルステータスを、指定したタイミングで更新する
		public void updateBattleStatusAll(eTimingSkillEffectEnd timing, Common.cBattleActor actor = null)
		{
			// パーティ
			for (int i = 0; i < 5; i++)
			{
				Common.cSamurai s = m_Player.Deck.getSamuraiOnReserve(i);
				if (s == null)
				{
					continue;
				}
				if (s.IsDead)
				{
					continue;
				}

				s.UpdateBattleStatus(timing, actor);
			}

			// 敵
			for (int i = 0; i < 5; i++)
			{
				Common.cEnemy e = m_Enemy[i];
				if (e == null)
				{
					continue;
				}
				if (e.IsDead)
				{
					continue;
				}

				e.UpdateBattleStatus(timing, actor);
			}
		}


		//トドメの一撃か
		//（最後のワンヒットか）
		public bool checkAttackFinish()
		{
			// The attack counts as finishing only when a target is selected and the current hit
			// lands on it. PvP battles defer the check to PvpMain.
			if (TargetIndex < 0) return false;
			if (Hit[TargetIndex] == false) return false;

			if (m_BattleMain.PvpMain != null)
			{
				return m_BattleMain.PvpMain.checkAttackFinish();
			}

			//受けるダメージがターゲットのHP以上の場合
			if (Enemy[TargetIndex].HP <= Damage[TargetIndex])
			{
				//これでHPが0になる場合（トドメの一撃）
				return true;
			}

			//それ以外の場合
			return false;
		}

		// ターンベースでのバトルステータス更新
		public void UpdateBattleStatusTurnBase()
		{
			// パーティ
			for (int i = 0; i < 5; i++)
			{
				Common.cSamurai s = m_Player.Deck.getSamuraiOnReserve(i);
				if (s == null)
				{
					continue;
				}
				if (s.IsDead)
				{
					continue;
				}

				float rate = s.getReGenerateHPRate();

				if (0.0f < rate)
				{
					// Regeneration heals by the rate times MAtk, truncated to an integer. For
					// example, rate 0.1 with MAtk 250 heals 25. A rate of 0 or less heals nothing.
					int amount = (int)(rate * s.MAtk);
					s.HP = s.HP + amount;

					// 中心ノードを取得
					GameObject target = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[i].Object);
					m_UIMain.Damage(target, eDamageType.Cure, amount);
				}

				// 順序表示のステータス更新
				cPrefabControllerBattleUIOrderItem item1 = m_UIMain.GetActorOrder(i);

				// 下部のステータス更新
				cPrefabControllerBattleUIOrderItem item2 = m_UIMain.GetSamuraiTeamOrder(i);

				// Both gauges are refreshed for every living samurai, whether or not it healed.
				if (item1 != null)
				{
					item1.UpdateHPMP(false, false);
				}
				if (item2 != null)
				{
					item2.UpdateHPMP(false, false);
				}
			}
		}

		#endregion

		/// <summary>
		/// Works out poison damage that can never take HP below 1. For example, hp 10 with damage
		/// 15 gives over 6, so damage becomes 9 and HP becomes 1.
		/// </summary>
		private class cCalcPoisonDamage
		{
			private int m_Hp;
			private int m_Damage;
			public cCalcPoisonDamage(int hp, int damage)
			{
				m_Damage = damage;
				m_Hp = hp - damage;
				if (m_Hp < 1)
				{
					int over = 1 - m_Hp;
					m_Damage -= over;
					m_Hp = 1;
				}
			}
			public int Hp { get { return m_Hp; } }
			public int Damage { get { return m_Damage; } }

		}

		public enum eBattleStatusCategory
		{
			PositiveParameter,
			PositiveStatus,
			PositiveAll,
		}

		private class cSupportHit
		{
			/// <summary>
			/// A WeaponRate of -1 marks a support hit that is not weapon-based, and IsWeapon tests
			/// exactly this.
			/// </summary>
			private const int c_NotWeapon = -1;

			public eCommandAction CommandAction;
			/// <summary>
			/// Holds one flag for each samurai slot 0–4, recording whether this support action hit
			/// that slot.
			/// </summary>
			public bool[] Hit = new bool[5];
			public int WeaponRate = c_NotWeapon;
			public bool StatusAction;

			public cSupportHit()
			{
				for (int i = 0; i < Hit.Length; i++)
				{
					Hit[i] = false;
				}
			}
			/// <summary>
			/// All the shorter constructors chain to this one, so each support hit created with
			/// arguments is logged with its command, weapon rate and status flag.
			/// </summary>
			public cSupportHit(eCommandAction id, int weaponRate, bool statusAction)
				: this()
			{
				CommandAction = id;
				WeaponRate = weaponRate;
				StatusAction = statusAction;

				Debug.Log(eTTY.Battle, string.Format("{0},{1},{2}", CommandAction, WeaponRate, StatusAction));
			}
			public cSupportHit(eCommandAction id)
				: this(id, c_NotWeapon, false)
			{}
			public cSupportHit(eCommandAction id, int weaponRate)
				: this(id, weaponRate, false)
			{}
			public cSupportHit(bool statusAction)
				: this(eCommandAction.None, c_NotWeapon, statusAction)
			{}
			public cSupportHit(eCommandAction id, bool statusAction)
				: this(id, c_NotWeapon, statusAction)
			{}

			public bool IsWeapon()
			{
				if (WeaponRate != c_NotWeapon)
				{
					return true;
				}
				return false;
			}
		}

		private void initCooperation()
		{
			m_CooperationAResult = null;
			m_CooperationCResult = null;
			m_CooperationDResult = null;
		}

		/// <summary>
		/// Each property reads false, or -1 for a target, until a result object exists.
		/// initCooperation therefore resets all of them to those defaults.
		/// </summary>
		public bool CooperationA { get { return m_CooperationAResult != null ? m_CooperationAResult.enable : false; } }
		public bool CooperationC { get { return m_CooperationCResult != null ? m_CooperationCResult.enable : false; } }
		public bool CooperationD { get { return m_CooperationDResult != null ? m_CooperationDResult.enable : false; } }
		public int CooperationATarget { get { return m_CooperationAResult != null ? m_CooperationAResult.target : -1; } }
		public int CooperationCTarget { get { return m_CooperationCResult != null ? m_CooperationCResult.target : -1; } }
		public int CooperationDTarget { get { return m_CooperationDResult != null ? m_CooperationDResult.target : -1; } }

		public int getIntimacy(Common.cSamurai samurai)
		{
			if (samurai != null)
			{
				return m_GameParamManager.Player.Kunoichi.GetIntimacyLevel(samurai.UniqueId);
			}
			return 0;
		}

		private bool checkCooperationCommon(Common.cSamurai samurai, int intimacy, int rate)
		{
			// 侍が非存在
			if (samurai == null)
			{
				return false;
			}

			// The samurai passes only if its intimacy level reaches the requirement and then a
			// roll succeeds. The integer Random.Range(1, 100) yields 1 to 99, so a rate of 30
			// passes on 30 of those 99 values.
			int i;
			// 親密度レベルが条件を満たしていない
			i = getIntimacy(samurai);
			if (i < intimacy)
			{
				return false;
			}

			// ローテク乱数
			i = UnityEngine.Random.Range(1, 100);
			if (i > rate)
			{
				return false;
			}
			
			return true;
		}

		public bool checkCooperationA(Common.cSamurai samurai)
		{
			return checkCooperationCommon(samurai, BC.CooperationAIntimacy, BC.CooperationARate);
		}

		public bool checkCooperationB(Common.cSamurai samurai)
		{
			return checkCooperationCommon(samurai, BC.CooperationBIntimacy, BC.CooperationBRate);
		}

		public bool checkCooperationC(Common.cSamurai samurai)
		{
			return checkCooperationCommon(samurai, BC.CooperationCIntimacy, BC.CooperationCRate);
		}

		public bool checkCooperationD()
		{
			// Unlike A to C, D tests the current target samurai rather than a samurai passed in.
			return checkCooperationCommon(getTargetSamurai(), BC.CooperationDIntimacy, BC.CooperationDRate);
		}

		//率を試行する対象をリストアップし, 試行を行う
		public bool calcCooperation()
		{
			bool b = false;

			// New A and C results are created on every call, which clears previous outcomes. The D
			// result is left as it was.
			m_CooperationAResult = new cCooperationResult();
			m_CooperationCResult = new cCooperationResult();

			// 敵がターゲットの場合
			if(ActorSide == eActorSide.Enemy)
			{
				int i;

				// A判定 : ダウンしている侍
				for(i = 0 ; i < 5 ; i++)
				{
					// A goes to the first living samurai downed by this action that passes its
					// roll. The search stops at the first success.
					if(m_SamuraiDead[i] == true)
					{
						continue;
					}

					if(m_Down[i] == false)
					{
						continue;
					}

					if(checkCooperationA(m_Player.Deck.getSamuraiOnReserve(i)) == false)
					{
						continue;
					}

					m_CooperationAResult.enable = true;
					m_CooperationAResult.target = i;
					b = true;
					break;
				}

				// C判定 : 最終的に硬直する侍
				bool[] settings = new bool[5];

				for(i = 0 ; i < 5 ; i++)
				{
					settings[i] = false;
				}

				// m_BattleStatus and m_SupportHitArray are read with the same index j. Any samurai
				// hit by a Confuse, Fear or Angry entry is treated as ending up stiffened.
				for (int j = 0; j < m_BattleStatus.Count; j++)
				{
					Common.cBattleStatus bs = m_BattleStatus[j] as Common.cBattleStatus;
					if (bs == null) continue;

					if (bs.ID != Common.eBattleStatus.Confuse &&
						bs.ID != Common.eBattleStatus.Fear &&
						bs.ID != Common.eBattleStatus.Angry)
					{
						continue;
					}

					cSupportHit sh = (cSupportHit)m_SupportHitArray[j];

					for (int k = 0; k < 5; k++)
					{
						settings[k] |= sh.Hit[k];
					}
				}

				for(i = 0 ; i < 5 ; i++)
				{
					if (m_SamuraiDead[i] == true)
					{
						continue;
					}

					// C goes to the first living samurai that is stunned or marked above and
					// passes its roll.
					if (m_Stun[i] == false && settings[i] == false)
					{
						continue;
					}

					if (checkCooperationC(m_GameParamManager.Player.Deck.getSamuraiOnReserve(i)) == false)
					{
						continue;
					}

					m_CooperationCResult.enable = true;
					m_CooperationCResult.target = i;
					b = true;
					break;
				}
			}

			return b;
		}

		// フィードバック A判定 : ダウンしている侍復帰
		public void feedbackCooperationA()
		{
			// 侍側の判定は存在しない
			if (ActorSide == eActorSide.Enemy && m_CooperationAResult != null && m_CooperationAResult.enable)
			{
				// The stored target slot has its down cleared, the down state set by this action
				// is cleared, and a heal effect plays.
				int i = m_CooperationAResult.target;

				Common.cSamurai s = m_GameParamManager.Player.Deck.getSamuraiOnReserve(i);

				recoveryDown(s, false);
				clearDownThisAction();

				// ダウン復帰時エフェクト
				m_BattleDemo.HealHPEffectForSamurai(i, 0);
			}
		}

		// フィードバック C判定 : 最終的に硬直する侍
		public void feedbackCooperationC()
		{
			// 侍側の判定は存在しない
			if(ActorSide == eActorSide.Enemy && m_CooperationCResult != null && m_CooperationCResult.enable)
			{
				int i = m_CooperationCResult.target;

				Common.cSamurai s = m_GameParamManager.Player.Deck.getSamuraiOnReserve(i);

				// The stun is lifted and the same three statuses counted in calcCooperation are
				// removed, followed by the negative-status cure effect.
				recoveryStun(s, false);

				s.clearAnyBattleStatus(Common.eBattleStatus.Confuse);
				s.clearAnyBattleStatus(Common.eBattleStatus.Fear);
				s.clearAnyBattleStatus(Common.eBattleStatus.Angry);

				m_BattleDemo.CureNegativeStatusEffectForSamurai(i);
			}
		}

		public class cCooperationResult
		{
			public bool enable;
			/// <summary>
			/// A target of -1 means no slot was chosen. calcCooperation sets it together with
			/// enable.
			/// </summary>
			public int target = -1;
		}
	}
}
