/*
 * Lets other battle code read and override the per-slot results of the current action, and runs
 * the down, stun, guard, hate, escape, result-list and kunoichi pursuit and command steps.
 * Per-slot results live in parallel arrays (m_Hit, m_Damage, m_Critical, m_ElementCritical, m_Down
 * and the Hit array of each cSupportHit) indexed by view slot 0..4, so an override clears the same
 * slot in each of them. Units are mapped to slots by comparing with == against
 * m_Player.Deck.getSamuraiOnReserve or m_Enemy, and -1 means not found. m_ActorSide tells which
 * side acts, m_CommandActionData holds the player's action and m_EnemyActionData the enemy's. Each
 * change to a unit's state is paired with m_BattleDemo or m_UIMain calls so the visuals follow the
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    public partial class cBattleCalc : aBattleCalcBase
    {

        public void setSamuraiSkill(eSkillTiming timing)
        {
        }

        /// <summary>
        /// Returns the acting enemy only when the enemy side acts; m_ActorIndex indexes m_Enemy
        /// directly with no range check, so it must already be a valid slot.
        /// </summary>
        public cEnemy getActorEnemy()
        {
            if (m_ActorSide != eActorSide.Enemy)
            {
                return null;
            }
            cEnemy enemy = m_Enemy[m_ActorIndex];
            return enemy;
        }

        /// <summary>
        /// Checks only the slot range 0..4, not m_ActorSide, and reads m_TargetIndex as a reserve
        /// slot of the player deck.
        /// </summary>
        public cSamurai getTargetSamurai()
        {
            if (m_TargetIndex < 0 || m_TargetIndex >= 5)
            {
                return null;
            }
            return m_Player.Deck.getSamuraiOnReserve(m_TargetIndex);
        }

        /// <summary>
        /// Returns null both for slots outside 0..4 and for empty entries in m_Enemy.
        /// </summary>
        public cEnemy getEnemy( int index )
        {
            if (index < 0 || index >= 5)
            {
                return null;
            }
            return m_Enemy[index];
        }

        /// <summary>
        /// Returns null unless the player side acts, then relies on getEnemy for the range check.
        /// </summary>
        public cEnemy getTargetEnemy()
        {
            if (m_ActorSide != eActorSide.Player)
            {
                return null;
            }
            return this.getEnemy(m_TargetIndex);
        }

        /// <summary>
        /// Turns the slot's outcome into a full miss by clearing the main hit, the slot in every
        /// support entry, the damage, both critical flags and the down flag, so later steps that
        /// read these arrays treat the slot as untouched. Slots outside 0..4 are ignored.
        /// </summary>
        public void avoidAttackOverride( int index )
        {
            if (index < 0 || index >= 5)
            {
                return;
            }
            this.m_Hit[ index ] = false;
            // Each cSupportHit keeps its own Hit array by slot, so every entry has to be cleared
            // on its own.
            foreach (cSupportHit hitEntry in this.m_SupportHitArray)
            {
                hitEntry.Hit[index] = false;
            }
            this.m_Damage[ index ] = 0;
            this.m_Critical[ index ] = false;
            this.m_ElementCritical[ index ] = false;
            this.m_Down[ index ] = false;
        }

        /// <summary>
        /// getSamuraiIndex gives -1 for a null samurai or one not on the reserve view, and the
        /// range check then turns the call into a no-op.
        /// </summary>
        public void avoidAttackOverride( cSamurai samurai )
        {
            this.avoidAttackOverride( this.getSamuraiIndex( samurai ) );
        }

        /// <summary>
        /// Clears only the support hits for the slot and leaves the main hit, damage, criticals and
        /// down flag as they are.
        /// </summary>
        public void avoidSupportAttackOverride(int index)
        {
            if (index < 0 || index >= 5)
            {
                return;
            }
            foreach (cSupportHit hitEntry in this.m_SupportHitArray)
            {
                hitEntry.Hit[index] = false;
            }
        }

        public void avoidSupportAttackOverride(cSamurai samurai)
        {
            this.avoidSupportAttackOverride(this.getSamuraiIndex(samurai));
        }

        /// <summary>
        /// Applies the full miss only to a living samurai, and only when the enemy's current action
        /// has the given attack type. m_EnemyActionData is read without a null check, so it must be
        /// set when this is called.
        /// </summary>
        public void avoidAttackOverride( cSamurai samurai, eAttackType attackType )
        {
            if (samurai == null)
            {
                return;
            }
            if (samurai.IsDead)
            {
                return;
            }
            if (m_EnemyActionData.AttackType != attackType)
            {
                return;
            }
            // Same search as getSamuraiIndex, stopping at the first match.
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cSamurai check = m_Player.Deck.getSamuraiOnReserve(viewIndex);
                if (samurai == check)
                {
                    avoidAttackOverride(viewIndex);
                    break;
                }
            }
        }

        /// <summary>
        /// Cancels only the support hits for the samurai's slot; unlike the attack version, it
        /// checks no attack type.
        /// </summary>
        public void avoidNegativeStatusOverride(cSamurai samurai)
        {
            if (samurai == null)
            {
                return;
            }
            if (samurai.IsDead)
            {
                return;
            }
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cSamurai check = m_Player.Deck.getSamuraiOnReserve(viewIndex);
                if (samurai == check)
                {
                    avoidSupportAttackOverride(viewIndex);
                    break;
                }
            }
        }


        /// <summary>
        /// Enemy-side counterpart of the full miss, except that m_Down is left as is, so a down
        /// already recorded for this slot still stands.
        /// </summary>
        public void avoidEnemyAttackOverride(int index)
        {
            if (index < 0 || index >= 5)
            {
                return;
            }
            this.m_Hit[index] = false;
            foreach (cSupportHit hitEntry in this.m_SupportHitArray)
            {
                hitEntry.Hit[index] = false;
            }
            this.m_Damage[index] = 0;
            this.m_Critical[index] = false;
            this.m_ElementCritical[index] = false;
        }

        public void avoidEnemyAttackOverride(cEnemy enemy)
        {
            this.avoidEnemyAttackOverride(this.getEnemyIndex(enemy));
        }

        public void avoidEnemySupportAttackOverride(int index)
        {
            if (index < 0 || index >= 5)
            {
                return;
            }
            foreach (cSupportHit hitEntry in this.m_SupportHitArray)
            {
                hitEntry.Hit[index] = false;
            }
        }

        public void avoidEnemySupportAttackOverride(cEnemy enemy)
        {
            this.avoidEnemySupportAttackOverride(this.getEnemyIndex(enemy));
        }

        /// <summary>
        /// Compares against m_CommandActionData, the player's action, which must be non-null when
        /// this is called.
        /// </summary>
        public void avoidEnemyAttackOverride(cEnemy enemy, eAttackType attackType)
        {
            if (enemy == null)
            {
                return;
            }
            if (enemy.IsDead)
            {
                return;
            }
            if (m_CommandActionData.AttackType != attackType)
            {
                return;
            }
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cEnemy check = m_Enemy[viewIndex];
                if (enemy == check)
                {
                    avoidEnemyAttackOverride(viewIndex);
                    break;
                }
            }
        }

        /// <summary>
        /// Enemy-side counterpart that cancels only the support hits for a living enemy's slot.
        /// </summary>
        public void avoidEnemyNegativeStatusOverride(cEnemy enemy)
        {
            if (enemy == null)
            {
                return;
            }
            if (enemy.IsDead)
            {
                return;
            }
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cEnemy check = m_Enemy[viewIndex];
                if (enemy == check)
                {
                    avoidEnemySupportAttackOverride(viewIndex);
                    break;
                }
            }
        }


        /// <summary>
        /// Caps the pending damage so the samurai survives at 1 HP: when HP minus damage would be 0
        /// or less, damage becomes HP - 1. For example, HP 30 with damage 45 gives 30 - 45 = -15,
        /// so damage is set to 29. The samurai in the slot must exist, because it is not
        /// null-checked.
        /// </summary>
        public void lastmanStandingDamageOverride( int index )
        {
            if (index < 0 || index >= 5)
            {
                return;
            }
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (samurai.HP - this.m_Damage[ index ] <= 0)
            {
                this.m_Damage[ index ] = samurai.HP - 1;
            }
        }

        /// <summary>
        /// Sets HP to 1, runs the cap for that slot and plays the resurrection on the slot's
        /// battle-demo model. A samurai not found on the reserve view is left untouched. With HP at
        /// 1, damage 20 gives 1 - 20 &lt;= 0, so stored damage becomes 0.
        /// </summary>
        public void lastmanStandingDamageOverride( cSamurai samurai )
        {
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cSamurai check = m_Player.Deck.getSamuraiOnReserve(viewIndex);
                if (samurai == check)
                {
                    samurai.HP = 1;
                    this.lastmanStandingDamageOverride( viewIndex );
                    this.m_BattleDemo.Samurai[ viewIndex ].Resurrection();
                    break;
                }
            }
        }

        /// <summary>
        /// Enemy counterpart of the damage cap; the enemy in the slot must be non-null.
        /// </summary>
        public void lastmanStandingEnemyDamageOverride(int index)
        {
            if (index < 0 || index >= 5)
            {
                return;
            }
            cEnemy enemy = m_Enemy[index];
            if (enemy.HP - this.m_Damage[index] <= 0)
            {
                this.m_Damage[index] = enemy.HP - 1;
            }
        }

        public void lastmanStandingEnemyDamageOverride(cEnemy enemy)
        {
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cEnemy check = m_Enemy[viewIndex];
                if (enemy == check)
                {
                    // As in the samurai version, HP is set to 1 before the damage cap runs, so the
                    // cap is computed against 1 HP. For example, HP 40 with damage 50 leaves
                    // stored damage at 0.
                    enemy.HP = 1;
                    lastmanStandingEnemyDamageOverride(viewIndex);
                    this.m_BattleDemo.Enemy[viewIndex].Resurrection();
                    break;
                }
            }
        }

        /// <summary>
        /// Decides whether the pursuit may be called directly. It returns false during an
        /// all-attack, when the down-triggered pursuit situation already holds, on the enemy's
        /// turn, for an action not aimed at enemies, and when no standing enemy remains. The checks
        /// run in that order and stop at the first failure.
        /// </summary>
        public bool checkCallKunoichiPursuit()
        {
            if (enableAllAttack())
            {
                return false;
            }
            if (enableKunoichiPursuitSituation())
            {
                return false;
            }
            if (m_ActorSide != eActorSide.Player)
            {
                return false;
            }
            if (m_CommandActionData.Range != eAttackRange.EnemySingle && m_CommandActionData.Range != eAttackRange.EnemyAll)
            {
                return false;
            }
            if (!this.checkExistStandingEnemy())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates the pursuit without the checks or the random draw of enableKunoichiPursuit;
        /// calcKunoichiPursuit still keeps a pursuit that already exists.
        /// </summary>
        public void forceKunoichiPursuit()
        {
            this.calcKunoichiPursuit();
        }

        /// <summary>
        /// m_Performed holds player slots at 0..4 and enemy slots at 5..9, so an enemy actor in
        /// slot 2 is read at index 7. Returns true when the actor's flag is set and false for an
        /// out-of-range actor index.
        /// </summary>
        public bool checkActorIncapacitate()
        {
            if (m_ActorIndex < 0 || m_ActorIndex >= 5)
            {
                return false;
            }
            if (m_ActorSide == eActorSide.Player)
            {
                if (m_Performed[m_ActorIndex] == true)
                {
                    return true;
                }
            }
            else if (m_ActorSide == eActorSide.Enemy)
            {
                if (m_Performed[m_ActorIndex + 5] == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A null list and an empty list both mean that no kunoichi command is pending.
        /// </summary>
        public bool CheckKunoichiCommand()
        {
            if (m_KunoichiCommandArray == null)
            {
                return false;
            }
            if (m_KunoichiCommandArray.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs one tick of every pending kunoichi command: it applies the command's effect, then
        /// calls Update and removes the command when Update returns true. m_KunoichiCommandArray
        /// must be non-null, which CheckKunoichiCommand can confirm first. Returns true if a
        /// ReGenerateHp effect ran this tick. Other effects are only ticked.
        /// </summary>
        public bool UpdateKunoichiCommand()
        {
            int index = 0;
            bool useFlag = false;
            while (index < m_KunoichiCommandArray.Count)
            {
                cKunoichiCommand command = (cKunoichiCommand)m_KunoichiCommandArray[index];
                eKunoichiCommandEffect effect = command.Data.KunoichiCommandEffect;
                switch (effect)
                {
                case eKunoichiCommandEffect.ReGenerateHp:
                    this.KunoichiCommandReGenerateHp(command);
                    useFlag = true;
                    break;
                }

                // The index advances only when nothing was removed, because RemoveAt shifts the
                // next command into the current index.
                if (command.Update())
                {
                    m_KunoichiCommandArray.RemoveAt(index);
                }
                else
                {
                    ++index;
                }
            }
            return useFlag;
        }

        /// <summary>
        /// Heals every living reserve samurai by Param percent of its max HP using integer math:
        /// HPMax 250 with Param 10 gives 250 * 10 / 100 = 25. The multiplication comes before the
        /// division so a small percentage is not truncated to 0 first.
        /// </summary>
        private void KunoichiCommandReGenerateHp(cKunoichiCommand command)
        {
            int paramR = command.Data.Param;
            for (int index = 0; index < 5; ++index)
            {
                cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
                if (samurai == null)
                {
                    continue;
                }
                if (samurai.IsDead)
                {
                    continue;
                }
                int hpMax = samurai.HPMax;
                int addHp = hpMax * paramR / 100;
                cPrefabControllerBattleUIOrderItem orderActorItem = m_UIMain.GetSamuraiOrder(index);
                cPrefabControllerBattleUIOrderItem orderTeamItem = m_UIMain.GetSamuraiTeamOrder(index);

                // This check comes before any change, so a samurai without a battle-demo model
                // gets no popup and no HP.
                if (m_BattleDemo.Samurai[index].Object == null)
                {
                    continue;
                }
                // The heal number pops up at the model's center node, then HP is raised, the heal
                // effect plays and both order rows refresh their HP display.
                GameObject centerNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[index].Object);
                m_UIMain.Damage(centerNode, eDamageType.Cure, addHp);
                samurai.HP = (samurai.HP + addHp);
                m_BattleDemo.HealHPEffectForSamurai(index, command.Data.EffectLevel);
                if (orderActorItem != null)
                {
                    orderActorItem.UpdateHPMP(false, false);
                }
                if (orderTeamItem != null)
                {
                    orderTeamItem.UpdateHPMP(false, false);
                }
            }
        }

        /// <summary>
        /// Starts the pursuit UI coroutine through the game manager; nothing happens when no UI is
        /// attached.
        /// </summary>
        public override void showPursuanceUI()
        {
            if (m_UIMain != null)
            {
                cGameManager.StartCoroutine(m_UIMain.Pursuance());
            }
        }

        /// <summary>
        /// Builds a four-entry list from deck slots 0..3 through getSamurai, not the reserve view.
        /// Empty slots and friend samurai stay 0. A samurai that got away is Run; otherwise it is
        /// Win when HP &gt; 0 and Lose at 0 or below.
        /// </summary>
        public uint[] getSamuraiResultList()
        {
            uint[] resultList = new uint[4];
            for (int viewIndex = 0; viewIndex < 4; ++viewIndex)
            {
                cSamurai samurai = m_Player.Deck.getSamurai(viewIndex);
                if (samurai == null)
                {
                    continue;
                }
                if (samurai.Friend)
                {
                    continue;
                }
                if (samurai.Getaway)
                {
                    resultList[viewIndex] = (uint) eAttachResult.Run;
                }
                else
                {
                    resultList[viewIndex] = (uint)((samurai.HP > 0) ? eAttachResult.Win : eAttachResult.Lose);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Marks each enemy in slots 0..3 that is present, above 0 HP and has not got away as Win
        /// in m_EnemyResult. Other entries keep whatever they already held. The field array itself
        /// is returned, not a copy.
        /// </summary>
        public uint[] getEnemyResultList()
        {
            for (int viewIndex = 0; viewIndex < 4; ++viewIndex)
            {
                if (m_Enemy[ viewIndex ] == null)
                {
                    continue;
                }
                if (m_Enemy[ viewIndex ].HP <= 0)
                {
                    continue;
                }
                if (m_Enemy[ viewIndex ].Getaway)
                {
                    continue;
                }
                m_EnemyResult[ viewIndex ] = (uint) eAttachResult.Win;
            }
            return m_EnemyResult;
        }


        /// <summary>
        /// Has no range check, so an index outside m_Hit throws, while isHitTarget returns false
        /// instead.
        /// </summary>
        public override bool isHit( int index )
        {
            return m_Hit[ index ];
        }

        public override bool isHitTarget()
        {
            if (this.TargetIndex < 0 || this.TargetIndex >= m_Hit.Length)
            {
                return false;
            }
            return this.m_Hit[ this.TargetIndex ];
        }

        public override bool isCritical( int index )
        {
            return this.m_Critical[ index ];
        }

        public override bool isCriticalTarget()
        {
            if (this.TargetIndex < 0 || this.TargetIndex >= m_Critical.Length)
            {
                return false;
            }
            return this.m_Critical[ this.TargetIndex ];
        }

        /// <summary>
        /// Reads the pursuit's own hit array, so Pursuit must exist when this is called.
        /// </summary>
        public override bool isPursuitHit( int index )
        {
            return Pursuit.Hit[ index ];
        }

        public override bool isPursuitHitTarget()
        {
            if (Pursuit.Index < 0 || Pursuit.Index >= Pursuit.Hit.Length)
            {
                return false;
            }
            return Pursuit.Hit[ Pursuit.Index ];
        }

        /// <summary>
        /// The index is not read: a critical pursuit counts as critical for every slot.
        /// </summary>
        public override bool isPursuitCritical( int index )
        {
            return ( Pursuit.Pursuit == eKunoichiPursuit.Critical );
        }

        public override bool isPursuitCriticalTarget()
        {
            return (Pursuit.Pursuit == eKunoichiPursuit.Critical);
        }

        public override bool isElementCritical( int index )
        {
            return this.m_ElementCritical[ index ];
        }

        public override bool isElementCriticalTarget()
        {
            if (this.TargetIndex < 0 || this.TargetIndex >= m_ElementCritical.Length)
            {
                return false;
            }
            return this.m_ElementCritical[ this.TargetIndex ];
        }


        /// <summary>
        /// The player's command data takes priority. Enemy data is read only when no command is
        /// set, and the result is false when neither exists.
        /// </summary>
        public override bool isPhysicalAttack()
        {
            if (m_CommandActionData != null)
            {
                return (m_CommandActionData.AttackType == eAttackType.Physical);
            }
            if (m_EnemyActionData != null)
            {
                return (m_EnemyActionData.AttackType == eAttackType.Physical);
            }
            return false;
        }

        /// <summary>
        /// Uses the same priority with three sources, in order: player command, kunoichi command,
        /// enemy action. Returns None when none of them is set.
        /// </summary>
        public override eElement getElement()
        {
            if (m_CommandActionData != null)
            {
                return m_CommandActionData.Element;
            }
            if (m_KunoichiCommandData != null)
            {
                return m_KunoichiCommandData.Element;
            }
            if (m_EnemyActionData != null)
            {
                return m_EnemyActionData.Element;
            }
            return eElement.None;
        }


        /// <summary>
        /// Non-multiplayer modes only: adds BC's average chakra to the deck, while multiplayer goes
        /// through addMpMulti.
        /// </summary>
        private void addMp()
        {
            if (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi)
            {
                return;
            }
            m_Player.Deck.addMp(BC.GetAverageChakra);
        }

        /// <summary>
        /// Multiplayer only, and only when a chakra kunoichi is set: calls addMp with 0, then
        /// refreshes the kunoichi command UI and the chakra display of team order row 0. That row
        /// must exist, because it is not null-checked.
        /// </summary>
        private void addMpMulti()
        {
            if (m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi)
            {
                return;
            }
            if (this.m_ChakraKunoichiMulti == eKunoichi.None)
            {
                return;
            }
            m_Player.Deck.addMp( 0 );
            m_UIMain.SetKunoichiCommandMulti(m_Player.Kunoichi, false);
            cPrefabControllerBattleUIOrderItem orderTeamItem = m_UIMain.GetSamuraiTeamOrder(0);
            orderTeamItem.updateChakraKunoichi();
        }

        /// <summary>
        /// An action counts as support when its icon is Positive, Negative or Guard; for player
        /// commands, the Effect1 special type counts too. Player command data takes precedence, so
        /// enemy data is checked only when no command is set.
        /// </summary>
        private bool checkActionIsSupport()
        {
            if (m_CommandActionData != null)
            {
                eCommandActionIcon commandActionIcon = m_CommandActionData.Icon;
                if (commandActionIcon == eCommandActionIcon.Positive || commandActionIcon == eCommandActionIcon.Negative ||
                    commandActionIcon == eCommandActionIcon.Guard)
                {
                    return true;
                }
                eSamuraiSpecialType specialType = m_CommandActionData.SpecialDataType;
                if (specialType == eSamuraiSpecialType.Effect1)
                {
                    return true;
                }
                return false;
            }
            if (m_EnemyActionData != null)
            {
                eCommandActionIcon commandActionIcon = m_EnemyActionData.Icon;
                if (commandActionIcon == eCommandActionIcon.Positive || commandActionIcon == eCommandActionIcon.Negative ||
                    commandActionIcon == eCommandActionIcon.Guard)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stores the support check in m_StatusAction for later steps to read.
        /// </summary>
        public void calcStatusAction()
        {
            m_StatusAction = this.checkActionIsSupport();
        }

        /// <summary>
        /// When any slot has reached 100 hate, every slot is halved with integer division, so 100
        /// becomes 50 and 35 becomes 17. Then each living samurai with a gain-hate battle status
        /// has its hate replaced, not increased, by that status value.
        /// </summary>
        private void calcHateControl()
        {
            bool overHate = false;
            foreach (int hate in m_SamuraiHate)
            {
                if (hate >= 100)
                {
                    overHate = true;
                    break;
                }
            }
            if (overHate)
            {
                for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
                {
                    m_SamuraiHate[viewIndex] /= 2;
                }
            }
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(viewIndex);
                if (samurai == null)
                {
                    continue;
                }
                if (samurai.IsDead)
                {
                    continue;
                }
                if (samurai.checkBattleStatusGainHate())
                {
                    m_SamuraiHate[viewIndex] = samurai.getBattleStatusGainHate();
                }
            }
        }

        /// <summary>
        /// Adds to the slot's hate and clamps it at 100, the same threshold at which
        /// calcHateControl halves every slot; the result is not clamped from below.
        /// </summary>
        private void addHate( int index, int value )
        {
            m_SamuraiHate[ index ] += value;
            if (m_SamuraiHate[index] > 100)
            {
                m_SamuraiHate[index] = 100;
            }
        }

        /// <summary>
        /// Gives two chances to escape. The first is a flat 1 / EscapeRateSolo chance (a constant
        /// of 4 gives 0.25), skipped when the constant is 0 or less. The second compares the total
        /// power of both sides.
        /// </summary>
        public bool checkEscape()
        {
            float rate = 0f;
            cGameParamManager gameParamManager = cGameManager.GetInstance().ParamManager;
            if (gameParamManager.BattleConstantsData.EscapeRateSolo > 0)
            {
                rate = 1f / (float)gameParamManager.BattleConstantsData.EscapeRateSolo;
                if (UnityEngine.Random.value <= rate)
                {
                    return true;
                }
            }
            // Only living reserve samurai add to the power total; when it is 0, the power
            // comparison is skipped.
            int totalPower = 0;
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(viewIndex);
                if (samurai == null)
                {
                    continue;
                }
                if (samurai.IsDead)
                {
                    continue;
                }
                totalPower += samurai.TotalPower;
            }
            if (totalPower > 0)
            {
                int totalPowerEnemy = 0;
                foreach (cEnemy enemy in m_Enemy)
                {
                    if (enemy == null)
                    {
                        continue;
                    }
                    if (enemy.IsDead)
                    {
                        continue;
                    }
                    totalPowerEnemy += enemy.TotalPower;
                }
                // Escape succeeds when a random value in 0..1 exceeds enemy power divided by
                // samurai power: 600 against 800 gives 0.75, about a 25% chance. When the enemies
                // are at least as strong, the ratio is 1 or more and this chance is zero.
                rate = (float)totalPowerEnemy / (float)totalPower;
                if (UnityEngine.Random.value > rate)
                {
                    return true;
                }
            }
            return false;
        }

        public void calcEscapeFailed()
        {
            this.EscapeFailedFlag = true;
        }

        /// <summary>
        /// A successful escape takes a tenth of the kunoichi's Life, truncated toward zero: 55
        /// becomes (int)49.5 = 49.
        /// </summary>
        public void calcEscapeSuccessful()
        {
            this.m_Player.Kunoichi.Life = (int)( this.m_Player.Kunoichi.Life * 0.9f );
        }

        /// <summary>
        /// Turns the acting samurai's weapon effect into a battle status plus a matching
        /// cSupportHit, adding the two together so both lists grow in step. Nothing is added when
        /// the weapon yields no status. The actor must be a reserve samurai that has a weapon.
        /// </summary>
        private void calcWeaponEffectBattleStatus()
        {
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
            cWeapon weaponData = samurai.getWeapon();
            eCommandAction application = cBattleCalcCommon.getCommandAction( weaponData.Effect );
            cBattleStatus battleStatus = cBattleCalcCommon.createBattleStatusFromWeapon(weaponData);
            if (battleStatus == null)
            {
                return;
            }
            m_BattleStatus.Add(battleStatus);
            m_SupportHitArray.Add( new cSupportHit( application, weaponData.EffectRatio ) );
        }

        /// <summary>
        /// Copies externally supplied slot hits into a new support entry slot by slot, so the array
        /// must fit in the new entry's Hit array.
        /// </summary>
        public void FeedbackSupportHit(bool[] array)
        {
            cSupportHit hit = new cSupportHit();
            for (int viewIndex = 0; viewIndex < array.Length; ++viewIndex)
            {
                hit.Hit[viewIndex] = array[viewIndex];
            }
            m_SupportHitArray.Add(hit);
        }


        /// <summary>
        /// Returns true at the first non-null, living enemy.
        /// </summary>
        private bool CheckEnemyAlive()
        {
            foreach (cEnemy enemy in m_Enemy)
            {
                if (enemy == null)
                {
                    continue;
                }
                if (enemy.IsDead)
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        private void getChakraFromEnemy( int index )
        {
        }

        /// <summary>
        /// Puts a living enemy down, clears Stun and AlreadyStun, delays its turn and sets
        /// m_LastActionIsDown. Empty or dead slots return false with no change. The index must be
        /// in range for m_Enemy.
        /// </summary>
        private bool downEnemy(int index)
        {
            cEnemy enemy = m_Enemy[index];
            if (enemy == null)
            {
                return false;
            }
            if (enemy.IsDead)
            {
                return false;
            }
            enemy.Down = true;
            enemy.Stun = false;
            enemy.AlreadyStun = false;
            this.m_BattleDemo.DownEnemy(index);
            this.delayEnemyActorTurn(index);
            m_LastActionIsDown = true;
            return true;
        }

        /// <summary>
        /// Tries every slot, and downEnemy skips empty and dead ones.
        /// </summary>
        public void downAllEnemy()
        {
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                this.downEnemy( viewIndex );
            }
        }

        /// <summary>
        /// Samurai counterpart of the down step. It also requires a battle-demo model, clears
        /// Interrupt and the guard status, and stops the blink color before the down pose and the
        /// turn delay. Unlike downEnemy, it does not set m_LastActionIsDown.
        /// </summary>
        private bool downSamurai(int index)
        {
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (samurai == null)
            {
                return false;
            }
            if (samurai.IsDead)
            {
                return false;
            }
            if (this.m_BattleDemo.Samurai[index].Object == null)
            {
                return false;
            }
            samurai.Down = true;
            samurai.Stun = false;
            samurai.AlreadyStun = false;
            samurai.Interrupt = null;
            this.m_BattleDemo.Samurai[ index ].stopBlinkColor();
            samurai.clearBattleStatusGuard();
            this.m_BattleDemo.DownSamurai(index);
            this.delayActorTurn(index);
            return true;
        }

        /// <summary>
        /// Defers to the samurai's own down check, but only for a living samurai found on the
        /// reserve view.
        /// </summary>
        public bool checkDownThisAction( cSamurai samurai )
        {
            if (samurai == null)
            {
                return false;
            }
            if (samurai.IsDead)
            {
                return false;
            }
            int downIndex = this.getSamuraiIndex(samurai);
            if (downIndex == -1)
            {
                return false;
            }
            if (samurai.checkDownThisAction())
            {
                return true;
            }
            return false;
        }

        public bool checkDownThisAction(cEnemy enemy)
        {
            if (enemy == null)
            {
                return false;
            }
            if (enemy.IsDead)
            {
                return false;
            }
            int downIndex = this.getEnemyIndex(enemy);
            if (downIndex == -1)
            {
                return false;
            }
            if (enemy.checkDownThisAction())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Predicts a down from the current enemy action. The samurai must not already be down, the
        /// action's range must be EnemySingle or EnemyAll, and its slot must have a critical or
        /// element critical. Ranges are named from the actor's side, as FeedbackAbsorptionAndReflex
        /// shows, so EnemySingle here is an enemy action aimed at the party.
        /// </summary>
        public bool checkWillDownThisAction(cSamurai samurai)
        {
            if (samurai == null)
            {
                return false;
            }
            if (samurai.IsDead)
            {
                return false;
            }
            int downIndex = this.getSamuraiIndex(samurai);
            if (downIndex == -1)
            {
                return false;
            }
            if (samurai.Down)
            {
                return false;
            }
            cEnemyActionData actionData = this.m_EnemyActionData;
            if (actionData == null)
            {
                return false;
            }
            eAttackRange range = actionData.Range;
            if (range != eAttackRange.EnemySingle && range != eAttackRange.EnemyAll)
            {
                return false;
            }
            if (this.m_Critical[downIndex] || this.m_ElementCritical[downIndex])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Player-turn counterpart that reads m_CommandActionData and the same per-slot critical
        /// flags.
        /// </summary>
        public bool checkWillDownThisAction(cEnemy enemy)
        {
            if (enemy == null)
            {
                return false;
            }
            if (enemy.IsDead)
            {
                return false;
            }
            int downIndex = this.getEnemyIndex(enemy);
            if (downIndex == -1)
            {
                return false;
            }
            if (enemy.Down)
            {
                return false;
            }
            cCommandActionData actionData = this.m_CommandActionData;
            if (actionData == null)
            {
                return false;
            }
            eAttackRange range = actionData.Range;
            if (range != eAttackRange.EnemySingle && range != eAttackRange.EnemyAll)
            {
                return false;
            }
            if (this.m_Critical[downIndex] || this.m_ElementCritical[downIndex])
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns -1 for null or not found, and callers rely on -1 failing their 0..4 range
        /// checks.
        /// </summary>
        private int getSamuraiIndex( cSamurai samurai )
        {
            if (samurai == null)
            {
                return -1;
            }
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cSamurai found = m_Player.Deck.getSamuraiOnReserve(viewIndex);
                if (samurai == found)
                {
                    return viewIndex;
                }
            }
            return -1;
        }

        private int getEnemyIndex(cEnemy enemy)
        {
            if (enemy == null)
            {
                return -1;
            }
            for (int viewIndex = 0; viewIndex < 5; ++viewIndex)
            {
                cEnemy found = m_Enemy[viewIndex];
                if (enemy == found)
                {
                    return viewIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Ends the down state of a living samurai. The model is reset to idle only when the
        /// samurai was down or stunned; then the down state and its demo pose are cleared. With
        /// skillFlag, a DownCancel popup appears and the turn order is repositioned. restoreIndex
        /// is not checked for -1, so the samurai must be on the reserve view.
        /// </summary>
        public void recoveryDown( cSamurai samurai, bool skillFlag = false )
        {
            if (samurai == null)
            {
                return;
            }
            if (samurai.IsDead)
            {
                return;
            }
            int restoreIndex = this.getSamuraiIndex(samurai);
            if (samurai.Down || samurai.Stun)
            {
                this.m_BattleDemo.resetToIdle(restoreIndex);
            }
            samurai.clearDown();
            this.m_BattleDemo.resetDownSamurai(restoreIndex);
            if (skillFlag)
            {
                GameObject centerNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[restoreIndex].Object);
                m_UIMain.Damage(centerNode, eDamageType.DownCancel, 0);

                repositionActorTurn( restoreIndex );
            }
        }

        /// <summary>
        /// Enemy counterpart of recoveryDown. With skillFlag, it also clears the pending kunoichi
        /// pursuit after repositioning the turn.
        /// </summary>
        public void recoveryDown(cEnemy enemy, bool skillFlag = false)
        {
            if (enemy == null)
            {
                return;
            }
            if (enemy.IsDead)
            {
                return;
            }
            int restoreIndex = this.getEnemyIndex(enemy);
            if (enemy.Down || enemy.Stun)
            {
                this.m_BattleDemo.resetToIdleEnemy(restoreIndex);
            }
            enemy.clearDown();
            this.m_BattleDemo.resetDownEnemy(restoreIndex);
            if (skillFlag)
            {
                GameObject centerNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[restoreIndex].Object);
                m_UIMain.Damage(centerNode, eDamageType.DownCancel, 0);

                repositionEnemyActorTurn(restoreIndex);

                this.cancelKunoichiPursuit(restoreIndex);
            }
        }

        /// <summary>
        /// The index is not read; the whole pursuit is cleared.
        /// </summary>
        private void cancelKunoichiPursuit( int index )
        {
            clearPursuit();
        }

        /// <summary>
        /// Wraps the buffer playback so a caller can yield on it, while isPlayingEffectBuffer
        /// allows polling instead.
        /// </summary>
        public IEnumerator playEffectBufferAllCoroutine()
        {
            yield return cGameManager.StartCoroutine(this.m_BattleEffectBuffer.playEffect());
        }

        public bool isPlayingEffectBuffer()
        {
            return this.m_BattleEffectBuffer.isPlaying;
        }

        /// <summary>
        /// Both EnemyAll and PartyAll count as all-target. Command data again takes precedence over
        /// enemy data, and None when neither is set gives false.
        /// </summary>
        public bool isActionForAll()
        {
            eAttackRange range = eAttackRange.None;
            if (m_CommandActionData != null)
            {
                range = m_CommandActionData.Range;
            }
            else if (m_EnemyActionData != null)
            {
                range = m_EnemyActionData.Range;
            }
            if (range == eAttackRange.EnemyAll || range == eAttackRange.PartyAll)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike downEnemy, stunning leaves Down and m_LastActionIsDown as they are.
        /// </summary>
        private bool stunEnemy(int index)
        {
            cEnemy enemy = m_Enemy[index];
            if (enemy == null)
            {
                return false;
            }
            if (enemy.IsDead)
            {
                return false;
            }
            enemy.Stun = true;
            this.m_BattleDemo.StunEnemy(index);
            this.delayEnemyActorTurn(index);
            return true;
        }

        /// <summary>
        /// Same as stunEnemy but for a reserve samurai, delaying its turn through delayActorTurn.
        /// </summary>
        private bool stunSamurai(int index)
        {
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (samurai == null)
            {
                return false;
            }
            if (samurai.IsDead)
            {
                return false;
            }
            samurai.Stun = true;
            this.m_BattleDemo.StunSamurai(index);
            this.delayActorTurn(index);
            return true;
        }

        /// <summary>
        /// Uses the same idle-reset rule as recoveryDown, then clears only the stun state, with no
        /// popup or turn change.
        /// </summary>
        public void recoveryStun( cSamurai samurai, bool skillFlag = false )
        {
            if (samurai == null)
            {
                return;
            }
            if (samurai.IsDead)
            {
                return;
            }
            int restoreIndex = this.getSamuraiIndex(samurai);
            if (samurai.Down || samurai.Stun)
            {
                this.m_BattleDemo.resetToIdle(restoreIndex);
            }
            samurai.clearStun();
            this.m_BattleDemo.resetStunSamurai(restoreIndex);
        }

        public void recoveryStun(cEnemy enemy, bool skillFlag = false)
        {
            if (enemy == null)
            {
                return;
            }
            if (enemy.IsDead)
            {
                return;
            }
            int restoreIndex = this.getEnemyIndex(enemy);
            if (enemy.Down || enemy.Stun)
            {
                this.m_BattleDemo.resetToIdleEnemy(restoreIndex);
            }
            enemy.clearStun();
            this.m_BattleDemo.resetStunEnemy(restoreIndex);
        }

        /// <summary>
        /// Touches only a living samurai that is guarding: its guard status is cleared and its
        /// model returns to idle.
        /// </summary>
        private void clearGuardSamurai( int index )
        {
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (samurai == null)
            {
                return;
            }
            if (samurai.IsDead)
            {
                return;
            }
            if (samurai.IsGuard == false)
            {
                return;
            }
            samurai.clearBattleStatusGuard();
            this.m_BattleDemo.resetToIdle(index);
        }

        private void clearGuardEnemy(int index)
        {
            cEnemy enemy = m_Enemy[index];
            if (enemy == null)
            {
                return;
            }
            if (enemy.IsDead)
            {
                return;
            }
            if (enemy.IsGuard == false)
            {
                return;
            }
            enemy.clearBattleStatusGuard();
            this.m_BattleDemo.resetToIdleEnemy(index);
        }

        /// <summary>
        /// Returns true if any slot was downed by the current action.
        /// </summary>
        private bool downThisAction()
        {
            foreach (bool downFlag in m_Down)
            {
                if (downFlag == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the per-action down flags and records whether every enemy is already down.
        /// checkDownAllEnemyThisAction compares against that record to detect a new all-down.
        /// </summary>
        public void clearDownThisAction()
        {
            for (int viewIndex = 0; viewIndex < m_Down.Length; ++viewIndex)
            {
                m_Down[viewIndex] = false;
            }
            m_LastActionIsDown = false;
            m_AlreadyDownAllEnemy = this.checkDownAllEnemy();
        }

        /// <summary>
        /// Stun is checked first, so an enemy that is both stunned and down has only its stun
        /// cleared here.
        /// </summary>
        public void clearDownAndStunAllEnemy()
        {
            foreach (cEnemy enemy in m_Enemy)
            {
                if (enemy == null)
                {
                    continue;
                }
                if (enemy.IsDead)
                {
                    continue;
                }
                if (enemy.Stun)
                {
                    this.recoveryStun(enemy);
                }
                else if (enemy.Down)
                {
                    this.recoveryDown(enemy);
                }
            }
        }

        /// <summary>
        /// The pursuit situation holds on the player's turn when the actor is alive on reserve and
        /// not marked in m_SamuraiDead, some slot was downed this action, and a standing enemy
        /// remains. m_ActorIndex must be a valid slot for m_SamuraiDead.
        /// </summary>
        public bool enableKunoichiPursuitSituation()
        {
            if (m_ActorSide != eActorSide.Player)
            {
                return false;
            }
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
            if (samurai == null)
            {
                return false;
            }
            if (samurai.IsDead)
            {
                return false;
            }
            if (m_SamuraiDead[m_ActorIndex] == true)
            {
                return false;
            }
            if (!this.downThisAction())
            {
                return false;
            }
            if (!this.checkExistStandingEnemy())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// After the situation check, the pursuit can pass in up to four ways: a base roll against
        /// KunoichiPursuitNormal, a pass whenever checkCooperationB holds for the actor, then
        /// separate rolls for a matching element and a matching weapon type. Each later check runs
        /// only while the result is still false.
        /// </summary>
        public bool enableKunoichiPursuit()
        {
            if (!enableKunoichiPursuitSituation())
            {
                return false;
            }
            #region ココから抽選
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
            bool result = false;
            // Random.Range(0, 100) with ints gives 0..99, so a rate of 30 passes on 0..29, a 30%
            // chance.
            int rate = UnityEngine.Random.Range(0, 100);
            if (rate < BC.KunoichiPursuitNormal)
            {
                result = true;
            }
            if (!result && checkCooperationB(getActorSamurai()))
            {
                result = true;
            }
            if (!result && ( samurai.Element == m_Player.Kunoichi.Element ))
            {
                // A fresh roll is drawn, so the element chance does not depend on the failed base
                // roll.
                rate = UnityEngine.Random.Range(0, 100);
                if (rate < BC.KunoichiPursuitElement)
                {
                    result = true;
                }
            }
            if (!result && ( samurai.WeaponType == m_Player.Kunoichi.WeaponType ))
            {
                rate = UnityEngine.Random.Range(0, 100);
                if (rate < BC.KunoichiPursuitWeapon)
                {
                    result = true;
                }
            }
            return result;
            #endregion
        }

        /// <summary>
        /// Keeps an existing pursuit; otherwise it creates one bound to this calculator and resets
        /// m_actionFeedbackCounter2.
        /// </summary>
        public void calcKunoichiPursuit()
        {
            if (m_KunoichiPursuit != null)
            {
                return;
            }
            cKunoichiPursuit pursuit = new cKunoichiPursuit( this );
            this.m_KunoichiPursuit = pursuit;

            this.m_actionFeedbackCounter2 = 0;
        }

        /// <summary>
        /// Returns true only when every enemy is down now but was not at the last
        /// clearDownThisAction record.
        /// </summary>
        private bool checkDownAllEnemyThisAction()
        {
            if (!checkDownAllEnemy())
            {
                return false;
            }
            if (m_AlreadyDownAllEnemy)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies absorbed HP slot by slot, then any reflect results, and plays the buffered
        /// effects once if anything happened. The acting side's action data must be non-null when a
        /// slot has absorption.
        /// </summary>
        public bool FeedbackAbsorptionAndReflex()
        {
            bool feedback = false;
            for (int viewIndex = 0; viewIndex < m_Absorption.Length; ++viewIndex)
            {
                if (m_Absorption[ viewIndex ] > 0)
                {
                    feedback = true;
                    // On the player's turn, an enemy-aimed range adds the absorption to the enemy
                    // in that slot and a party or self range adds it to the samurai; on the
                    // enemy's turn this is reversed.
                    if (m_ActorSide == eActorSide.Player)
                    {
                        switch (m_CommandActionData.Range)
                        {
                        case eAttackRange.EnemySingle:
                        case eAttackRange.EnemyAll:
                            FeedbackAbsorptionEnemy( viewIndex );
                            break;
                        case eAttackRange.PartySingle:
                        case eAttackRange.PartyAll:
                        case eAttackRange.Myself:
                            FeedbackAbsorptionSamurai( viewIndex );
                            break;
                        }
                    }
                    else
                    {
                        switch (m_EnemyActionData.Range)
                        {
                        case eAttackRange.EnemySingle:
                        case eAttackRange.EnemyAll:
                            FeedbackAbsorptionSamurai( viewIndex );
                            break;
                        case eAttackRange.PartySingle:
                        case eAttackRange.PartyAll:
                        case eAttackRange.Myself:
                            FeedbackAbsorptionEnemy( viewIndex );
                            break;
                        }
                    }
                }
            }
            // Reflect results are single values, not per slot, so each is applied at most once.
            if (m_ReflexDamage > 0)
            {
                feedback = true;
                FeedbackReflexDamage();
            }
            if (m_ReflexToAbsorption > 0)
            {
                feedback = true;
                FeedbackReflexToAbsorption();
            }
            if ( m_ReflexToInvalid )
            {
                feedback = true;
                FeedbackReflexToInvalid();
            }
            if (feedback == true)
            {
                m_BattleMain.playEffectBufferAll();
            }
            return feedback;
        }

        /// <summary>
        /// Queues the absorption effect, adds the slot's absorbed amount to HP, then refreshes both
        /// order rows.
        /// </summary>
        private void FeedbackAbsorptionSamurai(int index)
        {
            cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
            if (samurai == null)
            {
                return;
            }
            if (samurai.IsDead)
            {
                return;
            }
            addAbsorptionEffectForSamurai(index);
            samurai.HP = ( samurai.HP + m_Absorption[index] );
            cPrefabControllerBattleUIOrderItem orderActorItem = m_UIMain.GetActorOrder(index);
            cPrefabControllerBattleUIOrderItem orderTeamItem = m_UIMain.GetSamuraiTeamOrder(index);
            if (orderActorItem != null)
            {
                orderActorItem.UpdateHPMP(false, false);
            }
            if (orderTeamItem != null)
            {
                orderTeamItem.UpdateHPMP(false, false);
            }
        }

        /// <summary>
        /// Enemy counterpart of the absorption step. It also refreshes the slot's enemy status bar,
        /// which must exist, along with the enemy's order row.
        /// </summary>
        private void FeedbackAbsorptionEnemy(int index)
        {
            cEnemy enemy = m_Enemy[ index ];
            if (enemy == null)
            {
                return;
            }
            if (enemy.IsDead)
            {
                return;
            }
            addAbsorptionEffectForEnemy(index);
            enemy.HP = (enemy.HP + m_Absorption[index]);
            cPrefabControllerBattleUIEnemyStatus uiEnemyStatus = m_UIMain.GetEnemyStatus(index);
            uiEnemyStatus.SetHP(enemy.HP, enemy.HPMax);
            cPrefabControllerBattleUIOrderItem orderActorItem = m_UIMain.GetEnemyOrder(index);
            if (orderActorItem != null)
            {
                orderActorItem.UpdateHPMP(false, false);
            }
        }
    }
}
