/*
 * Decides which enemy skills fire at each battle timing and applies their effects. A timing entry
 * point runs calcActivateSkill for one enemy, or calcActivateSkillForAll over the five enemy
 * slots. Each skill slot is tested for timing, remaining uses, a random roll and every trigger
 * term; the first one that passes is registered in m_ActivatedSkill, along with its chain, under
 * one effect key. getActivateEnemySkill then hands out entries not yet delivered for a timing and
 * counts a Use, which limits later activations. calcAddEnemySkillForEnemy and
 * calcAddEnemySkillForSamurai either run a one-shot effect or add a battle status.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Battle
{
    public class cBattleCalcEnemySkill
    {
        /// <summary>
        /// One entry of m_ActivatedSkill. It holds a skill registered for one enemy, how often it
        /// has been handed out, whether the current activation was already delivered, and the
        /// effect key shared by a skill and its chain. The list is an ArrayList, so entries are
        /// stored boxed: any change must be made on an unboxed copy and written back by index, or
        /// it is lost.
        /// </summary>
        public struct sActivatedEnemySkill
        {
            public cEnemySkill EnemySkill;
            /// <summary>
            /// checkSameEnemySkill compares this reference by identity, so two enemies with equal
            /// data still get separate entries.
            /// </summary>
            public cEnemy Enemy;
            /// <summary>
            /// Raised by one each time getActivateEnemySkill delivers this entry;
            /// checkSkillUseNumOver compares it with the skill's Count limit.
            /// </summary>
            public int Use;
            /// <summary>
            /// setActivatedSkill clears this to re-arm the entry, and getActivateEnemySkill sets it
            /// on delivery, so each activation is delivered once.
            /// </summary>
            public bool Activated;
            /// <summary>
            /// Taken from m_ActivatedSkill.Count + 1 when the entry is first added; a later
            /// re-activation of the same skill and enemy keeps this original key.
            /// </summary>
            public int EffectKey;

            /// <summary>
            /// Creates a ready-to-deliver entry with Use 0 and Activated clear. The given skill is
            /// wrapped in a new cEnemySkill built by its single-argument constructor.
            /// </summary>
            public sActivatedEnemySkill(cEnemySkill skill, cEnemy enemy, int key)
            {
                this.EnemySkill = new cEnemySkill(skill);
                this.Enemy = enemy;
                this.Use = 0;
                this.Activated = false;
                this.EffectKey = key;
            }

            /// <summary>
            /// Builds an entry from another one, taking over its enemy reference, use count, flag
            /// and key; the skill object is a new cEnemySkill built from the source's skill.
            /// </summary>
            public sActivatedEnemySkill(sActivatedEnemySkill skill)
            {
                this.EnemySkill = new cEnemySkill(skill.EnemySkill);
                if ( skill.Enemy != null )
                {
                    this.Enemy = skill.Enemy;
                }
                else
                {
                    this.Enemy = null;
                }
                this.Use = skill.Use;
                this.Activated = skill.Activated;
                this.EffectKey = skill.EffectKey;
            }

            /// <summary>
            /// True only when this entry holds the given skill ID for the very same enemy object.
            /// The casts to object force a reference comparison, so no overloaded == on cEnemy
            /// takes part in the match.
            /// </summary>
            public bool checkSameEnemySkill( eEnemySkill id, cEnemy enemy )
            {
                // A default entry, such as the empty result of getActivateEnemySkill, has no skill
                // and never matches.
                if ( EnemySkill == null )
                {
                    return false;
                }
                if ( EnemySkill.Data.EnemySkillID != id )
                {
                    return false;
                }
                if ( (object)this.Enemy != (object)enemy )
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Returns None for an entry without skill or data, so an empty entry never equals a
            /// real timing in getActivateEnemySkill.
            /// </summary>
            public eSkillTiming getEnemySkillTiming()
            {
                if (EnemySkill != null && EnemySkill.Data != null)
                {
                    return EnemySkill.Data.Timing;
                }

                return eSkillTiming.None;
            }

            /// <summary>
            /// Returns true while the skill may still be used and false once its limit is spent. A
            /// Count of 0 means no limit, and a positive Count allows that many uses. Missing data
            /// leaves count at -1 and yields false. With Count 2, Use 0 or 1 gives true and Use 2
            /// gives false, so calcActivateEnemySkillData refuses a third activation.
            /// </summary>
            public bool checkSkillUseNumOver()
            {
                int count = -1;

                if (EnemySkill != null && EnemySkill.Data != null)
                {
                    count = EnemySkill.Data.Count;
                }

                // 無限
                if (count == 0)
                {
                    return true;
                }

                // 制限あり
                if (count > 0 && count > this.Use)
                {
                    return true;
                }

                // 制限外
                return false;
            }

            /// <summary>
            /// Used by setActivatedSkill to re-arm an entry. Because the struct is a value type,
            /// the caller must store the changed copy back into the list.
            /// </summary>
            public void setActivatedFlag( bool flag )
            {
                Activated = flag;
            }
        }


        /// <summary>
        /// The owning battle scene. It is used to re-select the acting unit after a quick action
        /// and to clear DefeatedFlag for the last-man-standing effect.
        /// </summary>
        private cSceneControllerBattleMain m_BattleMain;
        /// <summary>
        /// Taken from the parent at construction. It supplies the enemy slots, damage array,
        /// current actions and turn number, plus the routines that carry out one-shot effects.
        /// </summary>
        private cBattleCalc m_BattleCalc;
        private cGameParamManager m_GameParamManager;
        /// <summary>
        /// Cached at construction; the party HP and element terms read the reserve samurai of its
        /// deck.
        /// </summary>
        private cPlayer m_Player;

        /// <summary>
        /// Set once a skill fires inside calcActivateSkill, which makes that loop stop, so one call
        /// registers at most one skill and its chain. Most timing wrappers clear it first.
        /// calcActivateSkillForAll clears it between enemies and finally leaves it true if any
        /// enemy fired.
        /// </summary>
        private bool m_EnemySkillAtOnce = false;
        /// <summary>
        /// Boxed sActivatedEnemySkill values, matched by skill ID plus enemy reference. This class
        /// only appends entries and rewrites them in place by index.
        /// </summary>
        private ArrayList m_ActivatedSkill = new ArrayList();

        /// <summary>
        /// The parent's BattleCalc and the game manager's ParamManager and Player must already
        /// exist, since each is read once here and kept for the whole battle.
        /// </summary>
        public cBattleCalcEnemySkill(cSceneControllerBattleMain parent)
        {
            this.m_BattleMain = parent;
            this.m_BattleCalc = this.m_BattleMain.BattleCalc;
            this.m_GameParamManager = cGameManager.GetInstance().ParamManager;

            m_Player = m_GameParamManager.Player;

            m_ActivatedSkill = new ArrayList();
        }

        /// <summary>
        /// Returns the live list itself, so any change a caller makes affects later matching and
        /// use counting here.
        /// </summary>
        public ArrayList ActivatedSkill
        {
            get
            {
                return this.m_ActivatedSkill;
            }
        }

        /// <summary>
        /// The StartBattle, EndBattle, StartAction, StartTurn and BattleResult wrappers clear the
        /// once-flag and check every enemy slot for their timing.
        /// </summary>
        public bool calcActivateSkillStartBattle()
        {
            m_EnemySkillAtOnce = false;
            return calcActivateSkillForAll(eSkillTiming.StartBattle);
        }
        public bool calcActivateSkillEndBattle()
        {
            m_EnemySkillAtOnce = false;
            return calcActivateSkillForAll(eSkillTiming.EndBattle);
        }
        public bool calcActivateSkillStartAction()
        {
            m_EnemySkillAtOnce = false;
            return calcActivateSkillForAll(eSkillTiming.StartAction);
        }
        /// <summary>
        /// The EndAction, CheckStatus and CalcAction wrappers check only the enemy passed in, after
        /// clearing the once-flag.
        /// </summary>
        public bool calcActivateSkillEndAction(cEnemy Enemy)
        {
            m_EnemySkillAtOnce = false;
            return calcActivateSkill(eSkillTiming.EndAction, Enemy);
        }
        public bool calcActivateSkillStartTurn()
        {
            m_EnemySkillAtOnce = false;
            return calcActivateSkillForAll(eSkillTiming.StartTurn);
        }
        public bool calcActivateSkillBattleResult()
        {
            m_EnemySkillAtOnce = false;
            return calcActivateSkillForAll(eSkillTiming.BattleResult);
        }

        public bool calcActivateSkillCheckStatus(cEnemy Enemy)
        {
            m_EnemySkillAtOnce = false;
            return calcActivateSkill(eSkillTiming.CheckStatus, Enemy);
        }
        public bool calcActivateSkillCalcAction(cEnemy Enemy)
        {
            m_EnemySkillAtOnce = false;
            return calcActivateSkill(eSkillTiming.CalcAction, Enemy);
        }
        /// <summary>
        /// Unlike the other wrappers, this one leaves m_EnemySkillAtOnce as it is. If an earlier
        /// call left it true, calcActivateSkill stops before examining any slot and returns false.
        /// </summary>
        public bool calcActivateSkillShowDirection(cEnemy Enemy)
        {
            return calcActivateSkill(eSkillTiming.ShowDirection, Enemy);
        }

        /// <summary>
        /// Walks the enemy's skill slots in order and registers the first skill that passes
        /// calcActivateEnemySkillData, together with its chain. A null enemy makes every iteration
        /// skip, so the result is false. Returns true when at least one entry was added or
        /// re-armed.
        /// </summary>
        public bool calcActivateSkill( eSkillTiming timing, cEnemy enemy )
        {
            bool added = false;

            for ( int i = 0; i < cEnemyData.EnemySkillMax; ++i )
            {
                // 一つ見つかった時点で抜ける
                if ( m_EnemySkillAtOnce == true )
                {
                    break;
                }
                if ( enemy == null )
                {
                    continue;
                }

                eEnemySkill skillID = enemy.getEnemySkill(i);

                // Empty skill slots hold None and are passed over.
                if ( skillID == eEnemySkill.None )
                {
                    continue;
                }

                Debug.Log(eTTY.Battle, string.Format("skillID:{0}", skillID));

                // Skill data is looked up by ID from the parameter manager; chained skills below
                // are loaded the same way.
                cEnemySkillData skillData = m_GameParamManager.getEnemySkillData(skillID);

                Debug.Log(eTTY.Battle, string.Format("cEnemySkillData:{0}", skillData.Name ));

                if (calcActivateEnemySkillData( skillData, timing, enemy ) == true)
                {
                    Debug.LogInfo( eTTY.Battle, "activateEnemySkill");

                    // Marks that this call has fired, which ends the slot loop on its next pass.
                    m_EnemySkillAtOnce = true;

                    // 連鎖スキル
                    List<eEnemySkill> IDTable = new List<eEnemySkill>();

                    // Every skill in one chain gets the same key, one above the current list size.
                    // With three entries already registered, the chain uses key 4. For a skill
                    // already in the list, setActivatedSkill ignores the key.
                    int key = m_ActivatedSkill.Count + 1;

                    // Registers the triggering skill, then follows Chain links. Chained skills are
                    // registered without their own timing, use-limit, ratio or term checks.
                    // IDTable holds the IDs already registered in this chain: if A chains to B and
                    // B back to A, both are registered and the link back to A ends the walk.
                    while ( skillData != null )
                    {
                        // added keeps only the last result, but setActivatedSkill returns true for
                        // any non-null data, so any registered chain leaves it true.
                        added = setActivatedSkill(skillData, enemy, key);
                        IDTable.Add(skillID);
                        skillID = (eEnemySkill)skillData.Chain;
                        // Cleared so the walk ends unless the next chain ID is set and not yet
                        // seen, in which case fresh data is loaded.
                        skillData = null;

                        if (skillID != eEnemySkill.None)
                        {
                            if (IDTable.Contains(skillID) == false)
                            {
                                skillData = m_GameParamManager.getEnemySkillData(skillID);
                            }
                        }
                    }
                }
            }

            if (added)
            {
                Debug.LogInfo(eTTY.Battle, string.Format("added:{0} activatedSkill:{1}", added, m_ActivatedSkill.Count));
            }
            return added;
        }

        /// <summary>
        /// Adds or re-arms the entry for this skill and enemy. An existing entry keeps its Use
        /// count and original EffectKey and only has Activated cleared, so getActivateEnemySkill
        /// delivers it again. Otherwise a new entry with Use 0 and the given key is appended.
        /// Returns false only for null data.
        /// </summary>
        private bool setActivatedSkill(cEnemySkillData data, cEnemy enemy, int effectKey )
        {
            if ( data == null )
            {
                return false;
            }

            // 戻り値
            bool added = false;
            bool eof = false;

            // Linear search by skill ID and enemy reference; only the first match is touched.
            for (int i = 0; i < m_ActivatedSkill.Count; ++i)
            {
                sActivatedEnemySkill skill = (sActivatedEnemySkill)m_ActivatedSkill[i];

                if (skill.checkSameEnemySkill(data.EnemySkillID, enemy))
                {
                    // This is an unboxed copy. After the flag is cleared it must be written back
                    // at index i, or the list keeps the old value.
                    sActivatedEnemySkill sE = (sActivatedEnemySkill)m_ActivatedSkill[i];
                    sE.setActivatedFlag(false);

                    added = true;

                    m_ActivatedSkill[i] = sE;

                    Debug.Log(eTTY.Battle, string.Format("activated:{0}", ((sActivatedEnemySkill)m_ActivatedSkill[i]).Activated));

                    break;
                }
            }

            eof = true;

            if (added)
            {
                return eof;
            }

            // 無ければ新規追加
            cEnemySkill sS = new cEnemySkill( data );
            if (sS != null)
            {
                // The new entry starts with no uses and Activated clear, so it is ready for
                // delivery.
                sActivatedEnemySkill tmp = new sActivatedEnemySkill(sS, enemy, effectKey);

                m_ActivatedSkill.Add(tmp);

                Debug.Log(eTTY.Battle, "activatedSkill skill:" + tmp.EnemySkill.Data.Name + " enemy:" + tmp.Enemy.Name);
            }

            return eof;
        }

        /// <summary>
        /// Runs calcActivateSkill for each of the five enemy slots. The once-flag is cleared before
        /// the loop and after each enemy, so every enemy may fire one skill with its chain. Returns
        /// true if any enemy registered a skill, and leaves m_EnemySkillAtOnce set to the same
        /// result.
        /// </summary>
        public bool calcActivateSkillForAll(eSkillTiming timing)
        {
            bool isActivated = false;
            m_EnemySkillAtOnce = false;

            // None matches no skill timing, so nothing can fire.
            if (timing == eSkillTiming.None)
            {
                return false;
            }

            bool actived = false;

            for (int i = 0; i < 5; ++i)
            {
                cEnemy enemy = m_BattleCalc.Enemy[i];
                // For the EndAction timing only, an enemy that took damage this action is still
                // checked even though it is dead. For other timings, dead enemies are skipped.
                // Damage is indexed by the same slot number as Enemy.
                bool receiveDamage = (timing == eSkillTiming.EndAction && m_BattleCalc.Damage[i] > 0);
                if (enemy == null)
                {
                    continue;
                }

                if ( enemy.IsDead && receiveDamage == false )
                {
                    continue;
                }

                // Any enemy that fires sets both results; the flag is reset afterwards so the next
                // enemy may fire as well.
                if (calcActivateSkill(timing, enemy) == true)
                {
                    isActivated = true;
                    actived = true;
                }
                
                m_EnemySkillAtOnce = false;
            }

            m_EnemySkillAtOnce = actived;

            return isActivated;
        }

        /// <summary>
        /// The shared activation test: matching timing, then a random roll, then every trigger
        /// term. Random.Range(0, 100) yields 0 to 99, and the skill passes when the roll is at most
        /// the truncated Ratio times rateBoost. With Ratio 30 and no boost, rolls 0 through 30
        /// pass, 31 of 100 outcomes. Ratio 100 always passes, and Ratio 0 still passes on a roll of
        /// 0.
        /// </summary>
        private bool calcActivateBaseSamuraiSkillData( cBaseSamuraiSkillData data, eSkillTiming timing, cEnemy enemy, float rateBoost = 1.0f )
        {
            if ( data == null )
            {
                return false;
            }
            if ( enemy == null )
            {
                return false;
            }
            if ( timing != data.Timing )
            {
                return false;
            }

            int rand = UnityEngine.Random.Range(0, 100);
            // The float product is truncated, so Ratio 25 with boost 1.5 gives 37. The only call
            // in this class uses the default boost of 1.
            int ratio = (int)( data.Ratio * rateBoost );
            Debug.Log(eTTY.Battle, string.Format("enemy:{0} skill:{1} timing:{2} rand:{3} <= Ratio:{4}", enemy.Name, data.Name, timing, rand, ratio ) );

            // The roll is drawn before any term is checked, so every check of a skill with
            // matching timing consumes one random number.
            if ( rand > ratio )
            {
                return false;
            }

            // Every one of the TermMax terms must pass; term values with no case in
            // checkActivateSkillTerm impose no condition.
            for ( int k = 0; k < cBaseSamuraiSkillData.TermMax; ++k )
            {
                cBaseSamuraiSkillData.sTerm term = data.Term[k];
                
                if (checkActivateSkillTerm(term, enemy, data) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The enemy-skill gate. After the timing check, it looks up this skill and enemy in
        /// m_ActivatedSkill and refuses the skill once its use limit is spent. A skill not yet in
        /// the list has no uses, so it goes straight to the chance and term test.
        /// </summary>
        public bool calcActivateEnemySkillData(cEnemySkillData skill, eSkillTiming timing, cEnemy enemy)
        {
            if (skill == null)
            {
                return false;
            }
            if (enemy == null)
            {
                return false;
            }
            if (timing != skill.Timing)
            {
                return false;
            }

            Debug.Log(eTTY.Battle, string.Format("skill:{0} timing:{1} enemy:{2}", skill.Name, timing, enemy.Name ));

            // 回数制限オーバー
            for (int i = 0; i < m_ActivatedSkill.Count; ++i)
            {
                sActivatedEnemySkill s = (sActivatedEnemySkill)m_ActivatedSkill[i];
                // Only the first matching entry is consulted, which matches setActivatedSkill
                // keeping a single entry per skill and enemy.
                if (s.checkSameEnemySkill(skill.EnemySkillID, enemy))
                {
                    // False here means Use has reached a positive Count, which blocks the
                    // activation.
                    if (((sActivatedEnemySkill)m_ActivatedSkill[i]).checkSkillUseNumOver() == false)
                    {
                        return false;
                    }

                    break;
                }
            }

            return calcActivateBaseSamuraiSkillData(skill, timing, enemy);
        }

        /// <summary>
        /// Maps one term to its test and returns false when that test fails, true otherwise. Terms
        /// No006 to No011, No015, No020 and No030 read m_BattleCalc.EnemyActionData. Terms No012 to
        /// No014 and No021 to No029 read CommandActionData. term.Value is used only by No001 and
        /// No031 to No033, and the skill data only by No028 to No030.
        /// </summary>
        private bool checkActivateSkillTerm(cBaseSamuraiSkillData.sTerm term, cEnemy enemy, cBaseSamuraiSkillData data)
        {
            switch (term.Term)
            {
                // Value is a percentage threshold compared with the player party's combined HP.
                case eSkillTerm.No001:
                    {
                        // 自分のパーティの残りHPが X% 以下のとき
                        if (checkActivateSkillTermPartyHPRate(term.Value) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No002:
                    {
                        // 敵がシンボルエンカウントの時
                        if (checkActivateSkillTermSymbolEnemy() == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No003:
                    {
                        // 敵のいずれかが混乱状態の時
                        if (checkActivateSkillTermConfuseEnemy() == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No004:
                    {
                        // 順番待機状態の敵のみ
                        if (checkActivateSkillTermWaitingEnemy(enemy) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No005:
                    {
                        // 敵が負の状態異常中
                        if (checkActivateSkillTermNegativeStatus(enemy) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No006:
                    {
                        // 自分のパーティに対して物理 or 魔法攻撃が行われるとき
                        if (checkActivateSkillTermAttackAction() == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No007:
                    {
                        // 自分のパーティに対して物理攻撃が行われるとき
                        if (checkActivateSkillTermPhysicalAttack() == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No008:
                    {
                        // 自分のパーティに対して魔法攻撃が行われるとき
                        if (checkActivateSkillTermMagicAttack() == false)
                        {
                            return false;
                        }
                        break;
                    }
                // No009 runs exactly the same test as No007.
                case eSkillTerm.No009:
                    {
                        // 自分のパーティに対して物理攻撃が行われるとき
                        if (checkActivateSkillTermPhysicalAttack() == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No010:
                    {
                        // 自分のパーティに対して魔法ダメージを与えるとき
                        if (checkActivateSkillTermMagicDamage() == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No011:
                    {
                        // 自分のパーティに対して状態異常効果が付くとき
                        if (checkActivateSkillTermAddNegativeStatus() == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No012:
                    {
                        // 自分に対して物理攻撃が行われるとき
                        if (checkActivateSkillTermUnderPhysicalAttack(enemy) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No013:
                    {
                        // 自分に対して魔法攻撃が行われるとき
                        if (checkActivateSkillTermUnderMagicAttack(enemy) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No014:
                    {
                        // 自分に対して(敵の)状態異常効果が付くとき
                        if (checkActivateSkillTermReceiveNegativeStatus(enemy) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No015:
                    {
                        // 味方が回復行動をとる時
                        if (checkActivateSkillTermHealAction() == false)
                        {
                            return false;
                        }
                        break;
                    }
                // The pursuit check is delegated to the battle calculator, the same call
                // checkSkillTarget uses for the KunoichiPursuit effect.
                case eSkillTerm.No016:
                    {
                        // くのいち連撃
                        if (m_BattleCalc.checkCallKunoichiPursuit() == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No017:
                    {
                        // 敵が倒れているとき
                        if (checkActivateSkillTermDead(enemy) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No018:
                    {
                        // いずれかの敵が倒れているとき
                        if (checkActivateSkillTermDown(enemy) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No019:
                    {
                        // 敵が倒れるとき
                        if (checkActivateSkillTermWillDown(enemy) == false)
                        {
                            return false;
                        }
                        break;
                    }
                // Unlike No006, this rejects support actions as well.
                case eSkillTerm.No020:
                    {
                        // 自分のパーティに対して物理 or 魔法攻撃が行われるとき
                        if (checkActivateSkillTermPhysicalAndMagicAttack() == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No021:
                    {
                        // 自分に対して物理 or 魔法攻撃が行われるとき
                        if (checkActivateSkillTermUnderPhysicalAndMagicAttack(enemy) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No022:
                    {
                        // 自分に対して火属性の攻撃が行われるとき
                        if (checkActivateSkillTermUnderAttack(enemy, eElement.Fire) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No023:
                    {
                        // 自分に対して水属性の攻撃が行われるとき
                        if (checkActivateSkillTermUnderAttack(enemy, eElement.Water) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No024:
                    {
                        // 自分に対して雷属性の攻撃が行われるとき
                        if (checkActivateSkillTermUnderAttack(enemy, eElement.Thunder) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No025:
                    {
                        // 自分に対して風属性の攻撃が行われるとき
                        if (checkActivateSkillTermUnderAttack(enemy, eElement.Wind) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No026:
                    {
                        // 自分に対して光属性の攻撃が行われるとき
                        if (checkActivateSkillTermUnderAttack(enemy, eElement.Light) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No027:
                    {
                        // 自分に対して闇属性の攻撃が行われるとき
                        if (checkActivateSkillTermUnderAttack(enemy, eElement.Dark) == false)
                        {
                            return false;
                        }
                        break;
                    }
                // No028 to No030 take their element or status set from the skill data instead of a
                // fixed value.
                case eSkillTerm.No028:
                    {
                        // 自分に対して指定タイプ属性の攻撃が行われるとき
                        if (checkActivateSkillTermUnderAttackSelectedElement(enemy, data) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No029:
                    {
                        // 自分に対して状態異常効果が付くとき
                        if (checkActivateSkillTermReceiveNegativeStatus(enemy, data) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No030:
                    {
                        // 自分のパーティに対して状態異常効果が付くとき
                        if (checkActivateSkillTermAddNegativeStatus(data) == false)
                        {
                            return false;
                        }
                        break;
                    }
                // No031 to No033 compare the battle turn with Value as equal, at least and at
                // most.
                case eSkillTerm.No031:
                    {
                        // ターン数
                        if (checkActivateSkillTermTriggerTurn(term.Value) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No032:
                    {
                        // ターン数以上
                        if (checkActivateSkillTermTriggerTurnOver(term.Value) == false)
                        {
                            return false;
                        }
                        break;
                    }
                case eSkillTerm.No033:
                    {
                        // ターン数以下
                        if (checkActivateSkillTermTriggerTurnBefore(term.Value) == false)
                        {
                            return false;
                        }
                        break;
                    }
                // These three terms always fail, so a skill carrying any of them never activates.
                case eSkillTerm.No034:
                case eSkillTerm.No035:
                case eSkillTerm.No036:
                    {
                        return false;
                    }
            }

            return true;
        }

        /// <summary>
        /// True when any living samurai in reserve slots 0 to 4 has the given element; null and
        /// dead slots are ignored.
        /// </summary>
        private bool checkActivateSkillTermSamuraiElement(eElement element)
        {
            for (int i = 0; i < 5; ++i)
            {
                cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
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
        /// Sums current and maximum HP of every non-null reserve samurai, dead ones included, and
        /// takes an integer percentage. The term holds only when that percentage is strictly below
        /// rate: 150 of 400 HP gives 37, which passes for rate 40 but not for rate 37.
        /// </summary>
        private bool checkActivateSkillTermPartyHPRate( int rate )
        {
            int nowhp = 0;
            int hpmax = 0;

            for (int i = 0; i < 5; ++i)
            {
                cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);

                if (samurai == null)
                {
                    continue;
                }

                nowhp += samurai.HP;
                hpmax += samurai.HPMax;
            }

            // Integer arithmetic truncates, so 199 of 400 HP gives 49 rather than 49.75.
            int rateHP = 100 * nowhp / hpmax;

            // 残りHPが指定した%以下なら発動
            if (rateHP < rate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads ParamManager from the game manager at call time, not the cached one. Returns true
        /// only when the current field encounter party exists and has BossFlag set; any missing
        /// link gives false.
        /// </summary>
        private bool checkActivateSkillTermSymbolEnemy()
        {
            cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
            if (paramManager == null)
            {
                return false;
            }

            cFieldData fieldData = paramManager.FieldData;
            if (fieldData == null)
            {
                return false;
            }

            cEnemyParty encountEnemyParty = fieldData.getEncountEnemyParty();
            if (encountEnemyParty == null)
            {
                return false;
            }
            if (encountEnemyParty.BossFlag == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True if at least one living enemy in the five slots is confused; it need not be the
        /// enemy that owns the skill.
        /// </summary>
        private bool checkActivateSkillTermConfuseEnemy()
        {
            for (int i = 0; i < 5; ++i)
            {
                cEnemy enemy = m_BattleCalc.Enemy[i];

                if (enemy == null)
                {
                    continue;
                }

                if (enemy.IsDead)
                {
                    continue;
                }

                if (enemy.checkBattleStatus(eBattleStatus.Confuse))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Delegates to the battle calculator's wait check for this enemy, which checkSkillTarget
        /// also uses for QuickActionMyself.
        /// </summary>
        private bool checkActivateSkillTermWaitingEnemy(cEnemy enemy)
        {
            return m_BattleCalc.checkEnemyWaitPerform(enemy);
        }

        /// <summary>
        /// Called with the skill's owner, which calcActivateSkill has already checked for null.
        /// </summary>
        private bool checkActivateSkillTermNegativeStatus(cEnemy enemy)
        {
            return enemy.checkBattleStatusNegative();
        }

        /// <summary>
        /// True for any current enemy action with EnemySingle or EnemyAll range, support actions
        /// included; no current action gives false.
        /// </summary>
        private bool checkActivateSkillTermAttackAction()
        {
            cEnemyActionData data = m_BattleCalc.EnemyActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range == eAttackRange.EnemySingle ||
                data.Range == eAttackRange.EnemyAll)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs EnemySingle or EnemyAll range and the Physical attack type; support actions are
        /// not filtered out here.
        /// </summary>
        private bool checkActivateSkillTermPhysicalAttack()
        {
            cEnemyActionData data = m_BattleCalc.EnemyActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }


            if (data.AttackType == eAttackType.Physical)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same shape as the physical test, but needs the Magic attack type.
        /// </summary>
        private bool checkActivateSkillTermMagicAttack()
        {
            cEnemyActionData data = m_BattleCalc.EnemyActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }


            if (data.AttackType == eAttackType.Magic)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like the magic attack test, but support actions are rejected first, as judged by
        /// cBattleCalcCommon.
        /// </summary>
        private bool checkActivateSkillTermMagicDamage()
        {
            cEnemyActionData data = m_BattleCalc.EnemyActionData;
            if (data == null)
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(data) == true)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }


            if (data.AttackType == eAttackType.Magic)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Holds when the current enemy action, with EnemySingle or EnemyAll range, adds a status
        /// whose data has the Negative trend. No status, unknown status data or another trend gives
        /// false.
        /// </summary>
        private bool checkActivateSkillTermAddNegativeStatus()
        {
            cEnemyActionData data = m_BattleCalc.EnemyActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            eBattleStatus status = data.AddStatus;

            if (status == eBattleStatus.None)
            {
                return false;
            }

            cBattleStatusData statusData = m_GameParamManager.getBattleStatusData(status);

            if (statusData == null)
            {
                return false;
            }

            if (statusData.StatusTrend == eStatusTrend.Negative)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same range and status checks, but the skill's own checkNegativeStatus decides which
        /// statuses count, not the status data's trend.
        /// </summary>
        private bool checkActivateSkillTermAddNegativeStatus(cBaseSamuraiSkillData skill)
        {
            cEnemyActionData data = m_BattleCalc.EnemyActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            eBattleStatus status = data.AddStatus;

            if (status == eBattleStatus.None)
            {
                return false;
            }

            if ( skill.checkNegativeStatus( status ) == true )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the current command action. The enemy argument is only null-checked and is not
        /// compared with the action's target. Needs EnemySingle or EnemyAll range, a non-support
        /// action and the Physical attack type.
        /// </summary>
        private bool checkActivateSkillTermUnderPhysicalAttack(cEnemy enemy)
        {
            if (enemy == null)
            {
                return false;
            }

            cCommandActionData data = m_BattleCalc.CommandActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(data) == true)
            {
                return false;
            }

            if (data.AttackType == eAttackType.Physical)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as the physical version but needs the Magic attack type.
        /// </summary>
        private bool checkActivateSkillTermUnderMagicAttack(cEnemy enemy)
        {
            if (enemy == null)
            {
                return false;
            }

            cCommandActionData data = m_BattleCalc.CommandActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(data) == true)
            {
                return false;
            }

            if (data.AttackType == eAttackType.Magic)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Command-action counterpart of the party status test: matching range, a status to add,
        /// and the Negative trend in its status data.
        /// </summary>
        private bool checkActivateSkillTermReceiveNegativeStatus(cEnemy enemy)
        {
            if (enemy == null)
            {
                return false;
            }

            cCommandActionData data = m_BattleCalc.CommandActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            eBattleStatus status = data.AddStatus;

            if (status == eBattleStatus.None)
            {
                return false;
            }

            cBattleStatusData statusData = m_GameParamManager.getBattleStatusData(status);

            if (statusData == null)
            {
                return false;
            }

            if (statusData.StatusTrend == eStatusTrend.Negative)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Skill-driven version; the skill's checkNegativeStatus picks which added statuses trigger
        /// it.
        /// </summary>
        private bool checkActivateSkillTermReceiveNegativeStatus(cEnemy enemy, cBaseSamuraiSkillData skill)
        {
            if (enemy == null)
            {
                return false;
            }

            cCommandActionData data = m_BattleCalc.CommandActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            eBattleStatus status = data.AddStatus;

            if (status == eBattleStatus.None)
            {
                return false;
            }

            if (skill.checkNegativeStatus(status) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the current enemy action shows the Heal icon; only the icon is checked.
        /// </summary>
        public bool checkActivateSkillTermHealAction()
        {
            cEnemyActionData data = m_BattleCalc.EnemyActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Icon == eCommandActionIcon.Heal)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only for a non-null enemy that is dead.
        /// </summary>
        public bool checkActivateSkillTermDead(cEnemy enemy)
        {
            if (enemy == null)
            {
                return false;
            }

            if (enemy.IsDead)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Delegates to the battle calculator's down check for the current action; checkSkillTarget
        /// uses the same call for RecoveryDown.
        /// </summary>
        public bool checkActivateSkillTermDown(cEnemy enemy)
        {
            return m_BattleCalc.checkDownThisAction(enemy);
        }

        public bool checkActivateSkillTermWillDown(cEnemy enemy)
        {
            return m_BattleCalc.checkWillDownThisAction(enemy);
        }

        /// <summary>
        /// Needs EnemySingle or EnemyAll range and a non-support action. The attack type is not
        /// checked, so physical and magic actions both pass.
        /// </summary>
        private bool checkActivateSkillTermPhysicalAndMagicAttack()
        {
            cEnemyActionData data = m_BattleCalc.EnemyActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(data) == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Command-action version that also fails when the enemy absorbs or reflects the action's
        /// element, so those elements do not trigger it.
        /// </summary>
        private bool checkActivateSkillTermUnderPhysicalAndMagicAttack(cEnemy enemy)
        {
            if (enemy == null)
            {
                return false;
            }

            cCommandActionData data = m_BattleCalc.CommandActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            if (cBattleCalcCommon.checkSupportAction(data) == true)
            {
                return false;
            }

            if (enemy.checkAbsorptionElement(data.Element))
            {
                return false;
            }
            if (enemy.checkReflexElement(data.Element))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs matching range and an exact element match; support actions are not excluded.
        /// </summary>
        private bool checkActivateSkillTermUnderAttack(cEnemy enemy, eElement element)
        {
            if (enemy == null)
            {
                return false;
            }

            cCommandActionData data = m_BattleCalc.CommandActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            if (data.Element != element)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The skill's checkActionElement decides which elements count.
        /// </summary>
        private bool checkActivateSkillTermUnderAttackSelectedElement(cEnemy enemy, cBaseSamuraiSkillData skill)
        {
            if (enemy == null)
            {
                return false;
            }

            cCommandActionData data = m_BattleCalc.CommandActionData;
            if (data == null)
            {
                return false;
            }

            if (data.Range != eAttackRange.EnemySingle &&
                data.Range != eAttackRange.EnemyAll)
            {
                return false;
            }

            if (skill.checkActionElement(data.Element) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares m_BattleCalc.Turn with Value. For Value 3, turn 3 passes all three turn tests,
        /// turn 4 passes only the at-least test and turn 2 only the at-most test.
        /// </summary>
        public bool checkActivateSkillTermTriggerTurn(int turn)
        {
            if (m_BattleCalc.Turn == turn)
            {
                return true;
            }

            return false;
        }
        public bool checkActivateSkillTermTriggerTurnOver(int turn)
        {
            if (m_BattleCalc.Turn >= turn)
            {
                return true;
            }

            return false;
        }
        public bool checkActivateSkillTermTriggerTurnBefore(int turn)
        {
            if (m_BattleCalc.Turn <= turn)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Applies a skill to an enemy target. Returns false when the target does not suit the
        /// effect. It also returns false for a one-shot effect, which checkOneShotSkill has already
        /// carried out, so false does not mean nothing happened. Otherwise the skill becomes a
        /// battle status added to the enemy under effect_key.
        /// </summary>
        public bool calcAddEnemySkillForEnemy(cEnemy actor, cEnemySkill skill, cEnemy enemy, int effect_key)
        {
            if (checkSkillTarget(skill.Data, enemy) == false)
            {
                return false;
            }

            if (checkOneShotSkill(actor, skill.Data, enemy))
            {
                return false;
            }

            cBattleStatus status = calcBattleStatus( skill.Data );
            m_BattleCalc.addBattleStatusForEnemy(enemy, status, true, effect_key);

            return true;
        }

        /// <summary>
        /// Samurai version. The target must be a living samurai. One-shot skills are only
        /// recognised, not applied, and return false; other skills become a battle status on the
        /// samurai.
        /// </summary>
        public bool calcAddEnemySkillForSamurai(cEnemy actor, cEnemySkill skill, cSamurai samurai, int effect_key)
        {
            if (checkSkillTarget(skill.Data, samurai) == false)
            {
                return false;
            }

            if (checkOneShotSkill(actor, skill.Data, samurai))
            {
                return false;
            }

            cBattleStatus status = calcBattleStatus(skill.Data);
            m_BattleCalc.addBattleStatusForSamurai(samurai, status, effect_key);

            return true;
        }

        /// <summary>
        /// Decides whether an effect suits this enemy. Weapon boosts need the matching weapon type.
        /// The curing, quick-action, pursuit and recovery effects need their situation to hold now.
        /// BoostMen and BoostWomen never match, and every other effect matches.
        /// </summary>
        private bool checkSkillTarget( cBaseSamuraiSkillData data, cEnemy enemy )
        {
            // 戻り値
            bool eof = false;

            if ( enemy == null )
            {
                return false;
            }
            
            switch (data.Effect)
            {
                case eSkillEffect.BoostSword:
                    {
                        if (enemy.WeaponType == eWeaponType.Sword)
                        {
                            eof = true;
                        }
                        break;
                    }
                case eSkillEffect.BoostAxe:
                    {
                        if (enemy.WeaponType == eWeaponType.Axe)
                        {
                            eof = true;
                        }
                        break;
                    }
                case eSkillEffect.BoostSpear:
                    {
                        if (enemy.WeaponType == eWeaponType.Spear)
                        {
                            eof = true;
                        }
                        break;
                    }
                case eSkillEffect.BoostBow:
                    {
                        if (enemy.WeaponType == eWeaponType.Bow)
                        {
                            eof = true;
                        }
                        break;
                    }
                case eSkillEffect.BoostGun:
                    {
                        if (enemy.WeaponType == eWeaponType.Gun)
                        {
                            eof = true;
                        }
                        break;
                    }
                case eSkillEffect.BoostStaff:
                    {
                        if (enemy.WeaponType == eWeaponType.Staff)
                        {
                            eof = true;
                        }
                        break;
                    }
                // Breaking with eof still false rejects every enemy for these two effects.
                case eSkillEffect.BoostMen:
                    {
                        break;
                    }
                case eSkillEffect.BoostWomen:
                    {
                        break;
                    }

                case eSkillEffect.CureConfuse:
                    {
                        if (enemy.checkBattleStatus(eBattleStatus.Confuse))
                        {
                            eof = true;
                        }
                        break;
                    }
                case eSkillEffect.QuickActionMyself:
                    {
                        if (m_BattleCalc.checkEnemyWaitPerform(enemy))
                        {
                            eof = true;
                        }
                        break;
                    }
                case eSkillEffect.ClearNegativeStatus:
                    {
                        if (enemy.checkBattleStatusNegative())
                        {
                            eof = true;
                        }
                        break;
                    }
                case eSkillEffect.KunoichiPursuit:
                    {
                        if (m_BattleCalc.checkCallKunoichiPursuit())
                        {
                            eof = true;
                        }
                        break;
                    }
                case eSkillEffect.RecoveryDown:
                    {
                        if (m_BattleCalc.checkDownThisAction(enemy))
                        {
                            eof = true;
                        }
                        break;
                    }

                // The listed effects share the default branch, so they, and any effect not named
                // above, are accepted for any enemy.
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
                case eSkillEffect.BoostFaith:
                case eSkillEffect.BoostSpDef:
                case eSkillEffect.BoostSpMAtk:
                case eSkillEffect.BoostSpMDef:
                case eSkillEffect.BoostDamage:
                case eSkillEffect.UnderFireDamage:
                case eSkillEffect.UnderWaterDamage:
                case eSkillEffect.UnderThunderDamage:
                case eSkillEffect.UnderWindDamage:
                case eSkillEffect.UnderLightDamage:
                case eSkillEffect.UnderDarkDamage:
                case eSkillEffect.AvoidDown:
                default:
                    {
                        eof = true;
                        break;
                    }
            }
            return eof;
        }

        private bool checkSkillTarget(cBaseSamuraiSkillData data, cSamurai samurai)
        {
            if (samurai == null)
            {
                return false;
            }

            if (samurai.IsDead == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Carries out an effect that acts once instead of leaving a status, and returns true when
        /// it did. Effects with no case return false, so the caller turns them into a battle
        /// status. The actor matters only for HealHp.
        /// </summary>
        private bool checkOneShotSkill(cEnemy actor, cBaseSamuraiSkillData data, cEnemy enemy)
        {
            switch (data.Effect)
            {
                case eSkillEffect.QuickActionMyself:
                case eSkillEffect.QuickAction:
                    {
                        // The scene re-selects the actor after the turn order has been changed.
                        m_BattleCalc.quickActorTurn(enemy);
                        m_BattleMain.reSelectActor();
                        break;
                    }
                case eSkillEffect.CureConfuse:
                    {
                        m_BattleCalc.cureEnemyConfuse(enemy);
                        break;
                    }
                case eSkillEffect.ClearNegativeStatus:
                    {
                        m_BattleCalc.cureEnemyAllNegativeStatus(enemy);
                        break;
                    }
                case eSkillEffect.AvoidPhysical:
                    {
                        m_BattleCalc.avoidEnemyAttackOverride(enemy, eAttackType.Physical);
                        break;
                    }
                case eSkillEffect.AvoidMagic:
                    {
                        m_BattleCalc.avoidEnemyAttackOverride(enemy, eAttackType.Magic);
                        break;
                    }
                case eSkillEffect.KunoichiPursuit:
                    {
                        m_BattleCalc.forceKunoichiPursuit();
                        break;
                    }
                case eSkillEffect.AvoidNegativeStatus:
                    {
                        m_BattleCalc.avoidEnemyNegativeStatusOverride(enemy);
                        break;
                    }
                // Counted as one-shot although nothing runs here, so calcAddEnemySkillForEnemy
                // adds no status for it.
                case eSkillEffect.AddAllAttackCount:
                    {
                        break;
                    }
                // Besides the damage override for the enemy, this clears the scene's DefeatedFlag.
                case eSkillEffect.LastmanStanding:
                    {
                        m_BattleCalc.lastmanStandingEnemyDamageOverride( enemy );
                        m_BattleMain.DefeatedFlag = false;
                        break;
                    }
                // A battle status is built from the skill data and passed to the damage routine.
                case eSkillEffect.UnderPhysicalDamage:
                    {
                        m_BattleCalc.underPhysicalDamage(enemy, calcBattleStatus(data));
                        break;
                    }
                case eSkillEffect.UnderMagicDamage:
                    {
                        m_BattleCalc.underMagicDamage(enemy, calcBattleStatus(data));
                        break;
                    }
                case eSkillEffect.RecoveryDown:
                    {
                        m_BattleCalc.recoveryDown(enemy, true);
                        break;
                    }
                // Param is passed truncated to int; actor is the skill's user and enemy is the
                // target.
                case eSkillEffect.HealHp:
                    {
                        m_BattleCalc.skillHealHP(actor, enemy, (int)data.Param);
                        break;
                    }
                // Both effects use the avoidEnemyAttackOverride overload that takes no attack
                // type.
                case eSkillEffect.AvoidPhysicalAndMagic:
                case eSkillEffect.AvoidAgainstAction:
                    {
                        m_BattleCalc.avoidEnemyAttackOverride(enemy);
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// Nothing is carried out for a samurai target; this only reports whether cBattleCalcCommon
        /// classes the skill as one-shot.
        /// </summary>
        private bool checkOneShotSkill(cEnemy actor, cBaseSamuraiSkillData data, cSamurai samurai)
        {
            if (checkIsOneShotSkill(data) == false)
            {
                return false;
            }

            return true;
        }

        private bool checkIsOneShotSkill(cBaseSamuraiSkillData data)
        {
            return cBattleCalcCommon.checkIsOneShotSkill(data);
        }

        private cBattleStatus calcBattleStatus(cBaseSamuraiSkillData data)
        {
            return cBattleCalcCommon.createBattleStatus(data);
        }

        /// <summary>
        /// Returns one slot per list entry, in list order. Entries delivered for this timing are
        /// marked and counted. Every other slot is a default entry whose EnemySkill is null, so
        /// callers must test that field. Calling again for the same timing returns only empty slots
        /// until setActivatedSkill re-arms an entry.
        /// </summary>
        public sActivatedEnemySkill[] getActivateEnemySkill( eSkillTiming timing )
        {
            sActivatedEnemySkill[] pE = new sActivatedEnemySkill[m_ActivatedSkill.Count];

            for (int i = 0; i < m_ActivatedSkill.Count; ++i)
            {
                pE[i] = getActivateEnemySkill(timing, i);
            }

            return pE;
        }

        /// <summary>
        /// Delivers the entry at number if it has not been delivered yet and belongs to timing: Use
        /// rises by one and Activated is set. number must be a valid list index.
        /// </summary>
        public sActivatedEnemySkill getActivateEnemySkill( eSkillTiming timing, int number )
        {
            sActivatedEnemySkill skill = (sActivatedEnemySkill)m_ActivatedSkill[number];

            // An entry without a skill gives an empty result and leaves the list untouched.
            if (skill.EnemySkill == null)
            {
                return new sActivatedEnemySkill();
            }

            if (skill.Activated == false && timing == skill.getEnemySkillTiming())
            {
                skill.Use += 1;
                skill.Activated = true;

                Debug.Log(eTTY.Battle, "getActivatedEnemySkill skill:" + skill.EnemySkill.Data.Name + " enemy:" + skill.Enemy.Name + " Use:" + skill.Use);

                // The unboxed copy was changed, so it is stored back. Without this the list would
                // keep the old Use and flag, and the same activation would be delivered again.
                m_ActivatedSkill[number] = skill;

                return skill;
            }

            // An entry already delivered, or one for another timing, also gives an empty result
            // and stays unchanged.
            return new sActivatedEnemySkill();
        }
    }
}
