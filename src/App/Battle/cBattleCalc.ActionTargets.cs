/*
 * Works out the per-target result of one battle action: whether it hits, how much damage or
 * healing it does, absorption and reflection, and (for enemy attacks on samurai) critical, down,
 * stun and counters. Each result goes into per-slot arrays such as m_Hit, m_Damage and m_Break,
 * indexed by target slot. The actor is always found through m_ActorIndex, and the action through
 * m_CommandActionData for samurai or m_EnemyActionData for enemies. The "All" methods walk slots
 * 0–4, skip empty or dead units and call the matching "Single" method. Status hits go into
 * m_SupportHitArray, read in step with m_BattleStatus, so both must be filled before these calls.
 */
using UnityEngine;
using System;
using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public partial class cBattleCalc : aBattleCalcBase
	{
		#region TeamAttack

		/// <summary>
		/// Samurai action aimed at an ally. A confused actor is sent down the ally-attack damage
		/// path instead, with recalc passed on. Otherwise the ally is simply marked as hit.
		/// </summary>
		private void calcActionSamuraiPartySingle(int targetIndex, bool recalc = false)
		{
			cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
			// Confusion turns the friendly action into an attack on the same slot. The early
			// return skips the forced hit and the support statuses below.
			if (samurai.checkBattleStatusConfuse()) {
				calcActionSamuraiAttackPartySingle(targetIndex, recalc);
				return;
			}

			// Friendly actions never roll for accuracy, so the target always counts as hit.
			m_Hit[targetIndex] = true;

			// Support-status hits are only worked out when the action carries at least one status.
			if (0 < m_BattleStatus.Count) {
				calcSupportActionSamuraiPartySingle(targetIndex);
			}
		}

		/// <summary>
		/// Runs the single-ally action on every occupied, living slot from 0 to 4. Empty or dead
		/// slots keep whatever their arrays already held.
		/// </summary>
		private void calcActionSamuraiPartyAll()
		{
			for (int i = 0; i < 5; ++i) {
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai == null) { continue; }
				if (samurai.IsDead) { continue; }

				calcActionSamuraiPartySingle(i);
			}
		}

		/// <summary>
		/// Self-targeted samurai action. A counter command is parked on the actor's Interrupt.
		/// calcActionEnemySamuraiSingle reads it and clears it when an enemy attack on this samurai
		/// sets off the counter.
		/// </summary>
		private void calcActionSamuraiMyself()
		{
			cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
			if (m_CommandActionData.isCounterCommand) {
				samurai.Interrupt = m_CommandActionData;
			}

			if (0 < m_BattleStatus.Count) {
				calcSupportActionSamuraiMyself();
			}
		}

		#endregion

		#region Attack Action

		/// <summary>
		/// Damage path for a confused samurai hitting an ally. First it decides the hit, then picks
		/// stats by attack type, then multiplies the factors together, and last it turns the result
		/// into absorption or reflection when the element calls for it.
		/// </summary>
		private void calcActionSamuraiAttackPartySingle(int targetIndex, bool recalc = false)
		{
			cSamurai attacker = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
			cSamurai defender = m_Player.Deck.getSamuraiOnReserve(targetIndex);
			int atkLuck = attacker.Luck;
			int defLuck = defender.Luck;
			
			// The base hit roll compares attacker luck with defender luck. Each check below can
			// only force the result to true.
			bool hit = cBattleCalcCommon.calcAccuracy(atkLuck, defLuck);
			if (attacker.checkBattleStatusDirectHit()) {
				hit = true;
			}

			bool absorption = defender.checkAbsorptionElement(m_CommandActionData.Element);
			bool reflex = defender.checkReflexElement(m_CommandActionData.Element);

			// An absorbed or reflected element always counts as a hit, so the absorb and reflect
			// branch further down is reached.
			if (absorption || reflex) {
				hit = true;
			}

			if (m_UIMain.DebugPursuit || m_UIMain.DebugAllAttack || m_UIMain.DebugMortalSamurai) {
				hit = true;
			}

			// On a recalc the hit already stored for this slot wins over every override above, so
			// redoing the damage never rerolls accuracy. This check has to stay after the
			// overrides.
			if (recalc) {
				hit = m_Hit[targetIndex];
			}

			m_Hit[targetIndex] = hit;

			int damage = 0;
			int totalDamage = 0;

			// Becomes true whenever the action has any of EnableBuff, EnableInvalidDamage or the
			// type-specific invalidation flag turned off. It is stored per target in m_Break.
			bool @break = false;

			if(hit){
				int Atk = 0;
				int Def = 0;
				float DmgRate = 1.0f;		// 攻撃力依存値 g_DmgRate1
				float AntiRate = 1.0f;		// 防御力依存値 g_DmgRate2
				float AtkRateElement = 1.0f;							// 属性依存値   g_ElemRate
				float DefRateElement = 1.0f;							// 耐性依存値   g_ElemRate
				bool invalidDamage = false;

				// Physical uses Atk/Def and the physical rates, and Magic uses MAtk/MDef and the
				// magic rates. Any other attack type leaves Atk and Def at 0 and every rate at 1,
				// so its base damage comes from calcBaseDamage(0, 0).
				switch (m_CommandActionData.AttackType){
				case eAttackType.Physical:
					Atk = attacker.Atk;
					Def = defender.Def;
					DmgRate = attacker.getBattleStatusPhysicalDamageRate();

					if (m_CommandActionData.EnableBuff) {
						AntiRate = defender.getBattleStatusAntiPhysicalRate();
					}
					else {
						@break = true;
					}

					if(m_CommandActionData.EnableInvalidDamage){
						if(defender.checkBattleStatusInvalidDamage()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					if(m_CommandActionData.EnableInvalidPhysical){
						if(defender.checkBattleStatusInvalidPhysical()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					break;
				case eAttackType.Magic:
					Atk = attacker.MAtk;
					Def = defender.MDef;
					DmgRate = attacker.getBattleStatusMagicDamageRate();

					if (m_CommandActionData.EnableBuff) {
						AntiRate = defender.getBattleStatusAntiMagicRate();
					}
					else {
						@break = true;
					}

					if(m_CommandActionData.EnableInvalidDamage){
						if(defender.checkBattleStatusInvalidDamage()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					if(m_CommandActionData.EnableInvalidMagic){
						if(defender.checkBattleStatusInvalidMagic()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					break;
				}

				// Invalidated damage leaves totalDamage at 0. The rest of the formula still runs,
				// but the product stays 0.
				if (!invalidDamage) {
					totalDamage = cBattleCalcCommon.calcBaseDamage((int)Atk,(int)Def);
				}
				// The command's parameter at the attacker's command level is read as a percentage.
				// For example, a param of 150 gives a rate of 1.5.
				float Rate = m_CommandActionData.getParam(getCommandLevel(attacker)) / 100f;	// 技発動率

				// This path has no critical roll, so the factor stays 1.
				float CriticalRate = 1.0f;				// 急所依存値

				float WeakRate = 1.0f;
	            if (defender.checkWeakElement(m_CommandActionData.Element))
	            {                
	                WeakRate = BC.DamageRateWeak;
	            }

				AtkRateElement = attacker.getBattleStatusElementRate(m_CommandActionData.Element);
				if (m_CommandActionData.EnableResistElement) {
					DefRateElement = defender.getBattleStatusAntiElementRate(m_CommandActionData.Element);
				}

				float Random = cBattleCalcCommon.calcDamageRandomRate();				// 変動値
				// All factors multiply and the result is truncated to int. For example,
				// totalDamage 100 with Rate 1.5, Random 0.9 and every other factor at 1 gives 135.
				damage = (int)(totalDamage * Rate * CriticalRate * WeakRate * Random * DmgRate * AntiRate * AtkRateElement * DefRateElement);
				// The debug value is set before absorption and reflection, so those branches scale
				// 99999.
				if (m_UIMain.DebugMortalSamurai) {
					damage = 99999;
				}

				// Absorption wins over reflection when both apply. Either way the target's hit is
				// cleared and its own damage drops to 0. The absorbed or reflected amount is
				// damage times the defender's rate for that element.
				if(absorption || reflex){
					if(absorption){
						m_AbsorptionRate[targetIndex] = defender.getAbsorptionElement(m_CommandActionData.Element);
						m_Absorption[targetIndex] = (int)(damage*m_AbsorptionRate[targetIndex]);
						m_Hit[targetIndex] = false;
					}
					else if(reflex){
						m_Hit[targetIndex] = false;
						eElement defElement = m_CommandActionData.Element;
						m_ReflexRate[targetIndex] = defender.getReflexElement(defElement);
						int ref_damage = (int)(damage*m_ReflexRate[targetIndex]);
						// Reflected damage is checked against the attacker's own element traits.
						// If the attacker absorbs the element, it turns into healing. If the
						// attacker reflects it too, it is voided. Otherwise it lands as reflected
						// damage.
						if(attacker.checkAbsorptionElement(defElement)){
							m_ReflexToAbsorptionRate = attacker.getAbsorptionElement(defElement);
							// Reflection totals are added with +=, so on multi-target actions they
							// add up over all targets. The absorption rate itself is just
							// overwritten by the latest target.
							m_ReflexToAbsorption+=(int)(ref_damage*m_ReflexToAbsorptionRate);
						}
						else if(attacker.checkReflexElement(defElement)){
							m_ReflexToInvalid = true;
						}
						else{
							m_ReflexDamage += ref_damage;
						}
					}
					damage = 0;
				}
			}

			// Written even on a miss, so a missed slot ends with 0 damage.
			m_Damage[targetIndex] = damage;
			m_Break[targetIndex] = @break;
		}

		/// <summary>
		/// Enemy attack on a samurai. On top of the basic damage path it rolls critical, applies
		/// weakness-based down, debility and element correction, and can trigger the defender's
		/// stored counter or a cooperation save. It then settles down or stun.
		/// </summary>
		private void calcActionEnemySamuraiSingle(int targetIndex, bool recalc = false)
		{
			cEnemy attacker = m_Enemy[m_ActorIndex];
			cSamurai defender = m_Player.Deck.getSamuraiOnReserve(targetIndex);
			int atkLuck = attacker.Luck;
			int defLuck = defender.Luck;

			bool hit = cBattleCalcCommon.calcAccuracy(atkLuck, defLuck);
			if (attacker.checkBattleStatusDirectHit()) {
				hit = true;
			}

			bool absorption = defender.checkAbsorptionElement(m_EnemyActionData.Element);
			bool reflex = defender.checkReflexElement(m_EnemyActionData.Element);

			if (absorption || reflex) {
				hit = true;
			}

			if (m_UIMain.DebugMortalEnemy) {
				hit = true;
			}

			// A pending counter forces a hit so that the counter branch further down can trigger.
			if(cBattleCalcCommon.checkInterrupt(m_EnemyActionData, defender)){
				hit = true;
			}

			// A recalc keeps the stored hit result over every forced hit above.
			if (recalc) {
				hit = m_Hit[targetIndex];
			}

			m_Hit[targetIndex] = hit;

			bool critical = false;
			bool elementCritical = false;
			int damage = 0;
			int totalDamage = 0;
			bool down = false;
			bool stun = false;
			bool @break = false;

			if (hit) {

				int Atk = 0;
				int Def = 0;
				int spAtk = 0;
				int spDef = 0;
				float DmgRate = 1.0f;		// 攻撃力依存値 g_DmgRate1
				float AntiRate = 1.0f;		// 防御力依存値 g_DmgRate2
				float AtkRateElement = 1.0f;							// 属性依存値   g_ElemRate
				float DefRateElement = 1.0f;							// 耐性依存値   g_ElemRate
				bool invalidDamage = false;


				switch (m_EnemyActionData.AttackType){
				case eAttackType.Physical:
					// Only the physical branch loads the critical stats. Magic leaves spAtk and
					// spDef at 0, and magic never rolls critical anyway.
					spAtk = attacker.Sp_Atk;
					spDef = defender.Sp_Def;
					Atk = attacker.Atk;
					Def = defender.Def;
					DmgRate = attacker.getBattleStatusPhysicalDamageRate();

					if (m_EnemyActionData.EnableBuff) {
						AntiRate = defender.getBattleStatusAntiPhysicalRate();
					}
					else {
						@break = true;
					}

					if(m_EnemyActionData.EnableInvalidDamage){
						if(defender.checkBattleStatusInvalidDamage()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					if(m_EnemyActionData.EnableInvalidPhysical){
						if(defender.checkBattleStatusInvalidPhysical()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					break;
				case eAttackType.Magic:
					Atk = attacker.MAtk;
					Def = defender.MDef;
					DmgRate = attacker.getBattleStatusMagicDamageRate();

					if (m_EnemyActionData.EnableBuff) {
						AntiRate = defender.getBattleStatusAntiMagicRate();
					}
					else {
						@break = true;
					}

					if(m_EnemyActionData.EnableInvalidDamage){
						if(defender.checkBattleStatusInvalidDamage()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					if(m_EnemyActionData.EnableInvalidMagic){
						if(defender.checkBattleStatusInvalidMagic()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					break;
				}

				// Tells calcCritical whether the attack covers every samurai.
				bool total = false;
				if (m_EnemyActionData.Range == eAttackRange.EnemyAll){
					total = true;
				}

				// Critical is only rolled for non-magic hits that are not invalidated, absorbed or
				// reflected. The attacker's critical status then forces it to true.
				if (!invalidDamage && !absorption && !reflex && m_EnemyActionData.AttackType != eAttackType.Magic) {
					critical = cBattleCalcCommon.calcCritical(spAtk, spDef, total, defender.Stun);
					if (attacker.checkBattleStatusCritical()) {
						critical = true;
					}
				}

				if (!invalidDamage){
					totalDamage = cBattleCalcCommon.calcBaseDamage((int)Atk,(int)Def);
				}

				float Rate = m_EnemyActionData.Param / 100f;	// 技発動率
				float CriticalRate = 1.0f;				// 急所依存値
				// A critical both multiplies damage and asks for a down. The down is resolved
				// later.
				if (critical) {
					CriticalRate = BC.DamageRateCritical;
					down = true;
				}

				float WeakRate = 1.0f;
				// Weakness only counts when the damage was not invalidated. It always marks
				// elementCritical, but it only asks for a down when the action allows downs.
				if (defender.checkWeakElement(m_EnemyActionData.Element) && !invalidDamage)
	            {              
					WeakRate = BC.DamageRateWeak;
					elementCritical = true;
	                if (m_EnemyActionData.EnableDown) {
	                    down = true;
	                }
	            }

				AtkRateElement = attacker.getBattleStatusElementRate(m_EnemyActionData.Element);
				if (m_EnemyActionData.EnableResistElement) {
					DefRateElement = defender.getBattleStatusAntiElementRate(m_EnemyActionData.Element);
				}

				float Random = cBattleCalcCommon.calcDamageRandomRate();				// 変動値
				damage = (int)(totalDamage * Rate * CriticalRate * WeakRate * Random * DmgRate * AntiRate * AtkRateElement * DefRateElement);
				// デバフ判定
				if (defender.checkBattleStatusDebility()) {
					damage = damage * BC.DebilityDamage / 100;
				}
				// 属性補正判定
				damage = cBattleCalcCommon.calcDamageByElement(damage, attacker.Element, defender.Element);
				// If the damage came out to zero, the down and critical flags are cleared, so a
				// fully blocked hit leaves no side effects.
				if(damage == 0){
					down = false;
					critical = false;
					elementCritical = false;
				}

				if (m_UIMain.DebugMortalEnemy) {
					damage = 99999;
				}
				
				// Same absorb and reflect split as the samurai path. Here, reflected damage that
				// neither gets absorbed nor reflected by the enemy is also voided if the enemy is
				// immune to the element, and otherwise cut by its resistance.
				if(absorption || reflex){
					if(absorption){
						m_AbsorptionRate[targetIndex] = defender.getAbsorptionElement(m_EnemyActionData.Element);
						m_Absorption[targetIndex] = (int)(damage*m_AbsorptionRate[targetIndex]);
						m_Hit[targetIndex] = false;
					}
					else if(reflex){
						m_Hit[targetIndex] = false;
						eElement defElement = m_EnemyActionData.Element;
						m_ReflexRate[targetIndex] = defender.getReflexElement(defElement);
						int ref_damage = (int)(damage*m_ReflexRate[targetIndex]);
						if(attacker.checkAbsorptionElement(defElement)){
							m_ReflexToAbsorptionRate = attacker.getAbsorptionElement(defElement);
							m_ReflexToAbsorption+=(int)(ref_damage*m_ReflexToAbsorptionRate);
						}
						else if(attacker.checkReflexElement(defElement)){
							m_ReflexToInvalid = true;
						}
						else if(attacker.getInvalidElement(defElement)){
							m_ReflexToInvalid = true;
						}
						else {
							// Resistance is a percentage clamped at 0. For example, resist 30
							// gives 0.7, so 100 reflected becomes 70, and resist 120 gives 0, so
							// nothing lands.
							float defResistRate = (100 - attacker.getResistElement(defElement))/100f;
                            if (defResistRate < 0) {
                                defResistRate = 0;
                            }
                            ref_damage = (int)(ref_damage*defResistRate);
							m_ReflexDamage +=ref_damage;
						}
					}
					damage = 0;
					down = false;
					elementCritical = false;

				}
            
				// The counter only fires on a hit that would have done damage. The samurai then
				// takes nothing and the damage is sent back as m_InterruptDamage.
				if(cBattleCalcCommon.checkInterrupt(m_EnemyActionData, defender) && damage > 0){

					cCommandActionData interruptData = defender.Interrupt;
					float interruptAntiRate = 1;
	                float interruptResistRate = 1;
					// Checks whether the enemy reflects or absorbs the counter's element. With
					// EnableResistElement, immunity to that element is treated like reflection.
					bool interruptReflex = (attacker.getReflexElement(interruptData.Element) > 0 ? true : false);
					bool interruptAbsorption = (attacker.getAbsorptionElement(interruptData.Element) > 0 ? true : false);
		            if(interruptData.EnableResistElement){
		                if(  attacker.getInvalidElement(interruptData.Element)){
		                    interruptReflex = true;
		                }
		                // Unlike the reflect path, this resistance factor is not clamped at 0.
		                interruptResistRate = (100 - attacker.getResistElement(interruptData.Element))/100f;
		                interruptAntiRate = attacker.getBattleStatusAntiElementRate(interruptData.Element);
		            }
		            if(!interruptReflex){

						float WeakRateInterruptElement = 1.0f;
						if (interruptData.EnableResistElement && attacker.checkWeakElement(interruptData.Element))
			            {                
			                m_InterruptElementCritical = true;
			                WeakRateInterruptElement = BC.DamageRateWeak;
			            }
				        // Counter damage is the prevented damage scaled by the counter's parameter
				        // at the defender's command level (as a percent), by BC.CounterDamageRate
				        // (as a percent), and by weakness, buffs and resistance. For example, 200
				        // damage with a param of 120 gives 240 before the remaining factors.
				        m_InterruptDamage= (int)((float)damage *(float)interruptData.getParam(cBattleCalcCommon.getCommandLevel(m_Player.Deck.getSamuraiOnReserve(targetIndex),interruptData)) /100f*(BC.CounterDamageRate/100f)*WeakRateInterruptElement*interruptAntiRate*interruptResistRate);

				        // Counter damage is capped at the defender's Atk times
				        // BC.CounterDamageAttackRate percent.
				        int interruptMaxDamage =  (int)((float)defender.Atk * (float)BC.CounterDamageAttackRate * 0.01f);

				        if(m_InterruptDamage > interruptMaxDamage){
				        	m_InterruptDamage = interruptMaxDamage;
				        }

				        // An absorbing enemy turns the whole counter into healing. This uses plain
				        // assignment, not the += used by reflection.
				        if(interruptAbsorption){
							m_ReflexToAbsorptionRate = attacker.getAbsorptionElement(interruptData.Element);
							m_ReflexToAbsorption=(int)(m_InterruptDamage*m_ReflexToAbsorptionRate);
				        	m_InterruptDamage = 0;
				        	m_InterruptElementCritical = false;
				        	
				        }
				    }
				    else{
				    	// A reflected or immune counter is voided entirely.
				    	m_ReflexToInvalid = true;
				    }
			  
					damage = 0;
					critical = false;
					elementCritical = false;
					down = false;

                    // Interrupt is cleared after use, so each stored counter fires at most once.
                    m_BattleDemo.setSamuraiInterrupt(targetIndex);
                    defender.Interrupt = null;
				}
				else if(!invalidDamage && !reflex && !absorption && 0 < m_BattleStatus.Count){

					// Support statuses are only rolled when the hit landed normally: no counter,
					// and not invalidated, reflected or absorbed.
					calcSupportActionEnemySamuraiSingle(targetIndex);

				}

				// A lethal single-target hit gives checkCooperationD a chance to cancel it. If it
				// does, the damage, every flag and every support-status hit on this slot are
				// cleared, and the saved target is recorded in m_CooperationDResult.
				if (defender.HP <= damage && EnemyActionData.Range == eAttackRange.EnemySingle) {
					if (checkCooperationD()) {
						damage = 0;
						down = false;
						stun = false;
						elementCritical = false;
						critical = false;

						m_Hit[targetIndex] = false;

						for (int i = 0; i < m_BattleStatus.Count; ++i) {
							cSupportHit supportHit = m_SupportHitArray[i] as cSupportHit;
							supportHit.Hit[targetIndex] = false;
						}

						m_CooperationDResult = new cCooperationResult();
						m_CooperationDResult.enable = true;
						m_CooperationDResult.target = targetIndex;
					}
				}

				// Resolves down and stun. A requested down on a standing, unguarded samurai rolls
				// calcDown. A samurai already down but not stunned rolls stun instead, whether or
				// not a down was requested. Every other case clears both.
				if (!CooperationD) {
					if (down && !defender.Down && !defender.IsGuard) {
						down = cBattleCalcCommon.calcDown(attacker.Care, defender.Care,defender.getResistDown());
					}
					else if (defender.Down && !defender.Stun) {
						stun = cBattleCalcCommon.calcStun(critical, elementCritical, true);
						down = false;
					}
					else {
						down = false;
						stun = false;
					}
				}
			}

			else {
				// A miss still works out m_SlipDown from the action data.
				m_SlipDown = cBattleCalcCommon.calcSlip(m_EnemyActionData);
			}

			// Every per-slot result is written on both hit and miss, so arrays from an earlier
			// calculation are overwritten for this slot.
			m_Critical[targetIndex] = critical;
			m_ElementCritical[targetIndex] = elementCritical;
			m_Damage[targetIndex] = damage;
			m_Down[targetIndex] = down;
			m_Stun[targetIndex] = stun;
			m_Break[targetIndex] = @break;
		}

		private void calcActionEnemySamuraiAll()
		{
			// Runs the enemy single-target attack on each occupied, living samurai slot from 0 to
			// 4.
			for (int i = 0; i < 5; ++i) {
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai == null) { continue; }
				if (samurai.IsDead) { continue; }

				calcActionEnemySamuraiSingle(i);
			}
		}

		/// <summary>
		/// Enemy action aimed at its own side. A confused enemy attacks that ally instead, and
		/// recalc is always passed as false there. Otherwise the ally is marked as hit and statuses
		/// are applied.
		/// </summary>
		private void calcActionEnemyPartySingle(int targetIndex, bool recalc = false)
		{
			cEnemy enemy = m_Enemy[m_ActorIndex];
			if (enemy.checkBattleStatusConfuse()) {
				calcActionEnemyAttackEnemySingle(targetIndex, false);
				return;
			}

			m_Hit[targetIndex] = true;

			if (0 < m_BattleStatus.Count) {
				calcSupportActionEnemyPartySingle(targetIndex);
			}
		}

		private void calcActionEnemyAttackEnemySingle(int targetIndex, bool recalc = false)
		{
			cEnemy attacker = m_Enemy[m_ActorIndex];
			cEnemy defender = m_Enemy[targetIndex];

			// Returns without writing anything unless the attacker is confused, so this slot's
			// arrays keep their earlier values.
			if (!attacker.checkBattleStatusConfuse()) { return; }

			int atkLuck = attacker.Luck;
			int defLuck = defender.Luck;

			bool hit = cBattleCalcCommon.calcAccuracy(atkLuck, defLuck);

			bool absorption = defender.checkAbsorptionElement(m_EnemyActionData.Element);
			bool reflex = defender.checkReflexElement(m_EnemyActionData.Element);

			if (absorption || reflex) {
				hit = true;
			}

			if (m_UIMain.DebugMortalEnemy) {
				hit = true;
			}

			// Same as the other paths: on a recalc the stored hit overrides everything above it.
			if (recalc) {
				hit = m_Hit[targetIndex];
			}

			m_Hit[targetIndex] = hit;

			int damage = 0;
			int totalDamage = 0;
			float resistRate = 1.0f;

			bool @break = false;

			if (hit) {

				int Atk = 0;
				int Def = 0;
				float DmgRate = 1.0f;		// 攻撃力依存値 g_DmgRate1
				float AntiRate = 1.0f;		// 防御力依存値 g_DmgRate2
				float AtkRateElement = 1.0f;							// 属性依存値   g_ElemRate
				float DefRateElement = 1.0f;							// 耐性依存値   g_ElemRate
				bool invalidDamage = false;

				switch (m_EnemyActionData.AttackType){
				case eAttackType.Physical:
					Atk = attacker.Atk;
					Def = defender.Def;
					DmgRate = attacker.getBattleStatusPhysicalDamageRate();

					if (m_EnemyActionData.EnableBuff) {
						AntiRate = defender.getBattleStatusAntiPhysicalRate();
					}
					else {
						@break = true;
					}

					if(m_EnemyActionData.EnableInvalidDamage){
						if(defender.checkBattleStatusInvalidDamage()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					if(m_EnemyActionData.EnableInvalidPhysical){
						if(defender.checkBattleStatusInvalidPhysical()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					break;
				case eAttackType.Magic:
					Atk = attacker.MAtk;
					Def = defender.MDef;
					DmgRate = attacker.getBattleStatusMagicDamageRate();

					if (m_EnemyActionData.EnableBuff) {
						AntiRate = defender.getBattleStatusAntiMagicRate();
					}
					else {
						@break = true;
					}

					if(m_EnemyActionData.EnableInvalidDamage){
						if(defender.checkBattleStatusInvalidDamage()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					if(m_EnemyActionData.EnableInvalidMagic){
						if(defender.checkBattleStatusInvalidMagic()){
							invalidDamage = true;
						}
					}
					else{
						@break = true;
					}

					break;
				}

				// With EnableResistElement, a defender immune to the element also has its damage
				// invalidated.
				if (!invalidDamage && m_EnemyActionData.EnableResistElement && defender.getInvalidElement(m_EnemyActionData.Element)) {
					invalidDamage = true;
				}

				if (!invalidDamage) {
					totalDamage = cBattleCalcCommon.calcBaseDamage((int)Atk,(int)Def);
				}

				float Rate = m_EnemyActionData.Param / 100f;	// 技発動率
				float CriticalRate = 1.0f;				// 急所依存値

				AtkRateElement = attacker.getBattleStatusElementRate(m_EnemyActionData.Element);
				if (m_EnemyActionData.EnableResistElement) {
					DefRateElement = defender.getBattleStatusAntiElementRate(m_EnemyActionData.Element);
					// Resistance is a percentage clamped at 0. For example, resist 25 gives 0.75.
					resistRate = (100-defender.getResistElement(m_EnemyActionData.Element))/100f;
                    if (resistRate < 0) {
                        resistRate = 0;
                    }
				}

				float Random = cBattleCalcCommon.calcDamageRandomRate();				// 変動値

				// Only base, Rate, Random and resistance apply here. Absorbed and reflected
				// amounts are therefore worked out before the buff and element rates.
				damage = (int)(totalDamage * Rate * CriticalRate * 1 * Random * resistRate);
				if (m_UIMain.DebugMortalEnemy) {
					damage = 99999;
				}

				if(absorption || reflex){
					if(absorption){
						m_AbsorptionRate[targetIndex] = defender.getAbsorptionElement(m_EnemyActionData.Element);
						m_Absorption[targetIndex] = (int)(damage*m_AbsorptionRate[targetIndex]);
						m_Hit[targetIndex] = false;
					}
					else if(reflex){
						m_Hit[targetIndex] = false;
						eElement defElement = m_EnemyActionData.Element;
						m_ReflexRate[targetIndex] = defender.getReflexElement(defElement);
						int ref_damage = (int)(damage*m_ReflexRate[targetIndex]);
						if(attacker.checkAbsorptionElement(defElement)){
							m_ReflexToAbsorptionRate = attacker.getAbsorptionElement(defElement);
							m_ReflexToAbsorption+=(int)(ref_damage*m_ReflexToAbsorptionRate);
						}
						else if(attacker.checkReflexElement(defElement)){
							m_ReflexToInvalid = true;
						}
						else if(attacker.getInvalidElement(defElement)){
							m_ReflexToInvalid = true;
						}
						else {
							float defResistRate = (100 - attacker.getResistElement(defElement))/100f;
                            if (defResistRate < 0) {
                                defResistRate = 0;
                            }
                            ref_damage = (int)(ref_damage*defResistRate);
							m_ReflexDamage +=ref_damage;
						}
					}
					damage = 0;
				}

				// Buff and element rates are applied last, and only to damage that got through. A
				// debug 99999 is scaled here as well.
				if(damage > 0){
				    damage = (int)(damage * DmgRate * AntiRate * AtkRateElement * DefRateElement);
				}	

			}

			m_Damage[targetIndex] = damage;
			// Stays 1 when the action ignores element resistance or missed.
			m_ResistElementRate[targetIndex] = resistRate;
			m_Break[targetIndex] = @break;
		}

		private void calcActionEnemyHeal()
		{
			// Does nothing for non-heal actions, which leaves m_Heal unchanged.
			if (!m_EnemyActionData.isHealCommand) { return; }
			cEnemy attacker = m_Enemy[m_ActorIndex];

			int baseHeal = attacker.MAtk;
			int rate = m_EnemyActionData.Param;
			// Integer percentage of the caster's MAtk, then the heal-rate status. For example,
			// MAtk 80 with Param 150 gives 120, and a rate of 1.2 then gives 144.
			m_Heal = baseHeal * rate * 1 / 100;
			m_Heal = (int)(m_Heal*attacker.getBattleStatusHealRate());
		}

		private void calcActionEnemyPartyAll()
		{
			// Runs the enemy ally action on each occupied, living enemy slot from 0 to 4.
			for (int i = 0;i < 5;++i) {
				cEnemy enemy = m_Enemy[i];
				if (enemy == null) { continue; }
				if (enemy.IsDead) { continue; }

				calcActionEnemyPartySingle(i);
			}
		}

		/// <summary>
		/// Calls the samurai-side self support on purpose. It does the same as
		/// calcSupportActionEnemyMyself: it marks m_ActorIndex in every non-weapon support hit.
		/// </summary>
		private void calcActionEnemyMyself()
		{
			if (0 < m_BattleStatus.Count) {
				calcSupportActionSamuraiMyself();
			}
		}

		#endregion

		#region Support Action
		/// <summary>
		/// For each carried status, rolls a separate hit against one enemy. Hits set by rate use
		/// the local accuracy roll instead of MAtk vs MDef. Debug flags and the negative-status
		/// direct-hit trait can force a hit, and guarding always blocks.
		/// </summary>
		private void calcSupportActionSamuraiEnemySingle(int targetIndex)
		{
			cSamurai attacker = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
			cEnemy defender = m_Enemy[targetIndex];

			int atkLv = attacker.MAtk;
			int defLv = defender.MDef;

			for (int i = 0;i < m_BattleStatus.Count;++i) {
				cSupportHit supportHit = m_SupportHitArray[i] as cSupportHit;

				bool hit = cBattleCalcCommon.calcSupportAccuracy(atkLv, defLv, attacker.getCommandActionParam(m_CommandActionData.ID), defender.Stun);
				if (supportHit.WeaponRate > 0) {
					hit = calcSupportAccuracy(supportHit.WeaponRate, defender.Stun);
				}

				if (m_UIMain.DebugPursuit || m_UIMain.DebugAllAttack) {
					hit = true;
				}

				// With no status data found, the direct-hit override is skipped.
				cBattleStatusData data = m_GameParamManager.getBattleStatusData(((cBattleStatus)m_BattleStatus[i]).ID);
				if (data != null && data.StatusTrend == eStatusTrend.Negative && attacker.checkBattleStatusDirectHitNegativeStatus()) {
					hit = true;
				}

				// Checked last, so a guard beats every forced hit above.
				if (defender.IsGuard) {
					hit = false;
				}

				supportHit.Hit[targetIndex] = hit;
			}
		}

		private void calcSupportActionSamuraiEnemyAll()
		{
			for (int i = 0;i < 5;++i) {
				cEnemy enemy = m_Enemy[i];
				if (enemy == null) { continue; }
				if (enemy.IsDead) { continue; }

				calcSupportActionSamuraiEnemySingle(i);
			}
		}

		/// <summary>
		/// Non-weapon statuses always land on an ally. Weapon-based entries are left untouched.
		/// </summary>
		private void calcSupportActionSamuraiPartySingle(int targetIndex)
		{
			foreach (cSupportHit hit in m_SupportHitArray) {
				if (!hit.IsWeapon()) {
					hit.Hit[targetIndex] = true;
				}
			}
		}

		/// <summary>
		/// Marks support hits on each occupied, living samurai slot from 0 to 4.
		/// </summary>
		private void calcSupportActionSamuraiPartyAll()
		{
			for (int i = 0; i < 5; ++i) {
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai == null) { continue; }
				if (samurai.IsDead) { continue; }

				calcSupportActionSamuraiPartySingle(i);
			}
		}

		private void calcSupportActionSamuraiMyself()
		{
			calcSupportActionSamuraiPartySingle(m_ActorIndex);
		}

		/// <summary>
		/// Enemy version of the per-status roll. It uses m_EnemyActionData.Param as the status rate
		/// and the debug flag for enemies.
		/// </summary>
		private void calcSupportActionEnemySamuraiSingle(int index)
		{
			cEnemy attacker = m_Enemy[m_ActorIndex];
			cSamurai defender = m_Player.Deck.getSamuraiOnReserve(index);

			int atkLv = attacker.MAtk;
			int defLv = defender.MDef;

			for (int i = 0;i < m_BattleStatus.Count;++i) {
				cSupportHit supportHit = m_SupportHitArray[i] as cSupportHit;

				bool hit = cBattleCalcCommon.calcSupportAccuracy(atkLv, defLv, m_EnemyActionData.Param, defender.Stun);
				if(supportHit.WeaponRate > 0){
					hit = calcSupportAccuracy(supportHit.WeaponRate, defender.Stun);
				}

				if (m_UIMain.DebugMortalEnemy) {
					hit = true;
				}

				cBattleStatusData data = m_GameParamManager.getBattleStatusData(((cBattleStatus)m_BattleStatus[i]).ID);
				if (data != null && data.StatusTrend == eStatusTrend.Negative && attacker.checkBattleStatusDirectHitNegativeStatus()) {
					hit = true;
				}

				if (defender.IsGuard) {
					hit = false;
				}

				// Written per status entry, so one action can land some of its statuses and miss
				// others.
				supportHit.Hit[index] = hit;
			}
		}

		private void calcSupportActionEnemySamuraiAll()
		{
			// Rolls enemy support hits on each occupied, living samurai slot from 0 to 4.
			for (int i = 0; i < 5; ++i) {
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai == null) { continue; }
				if (samurai.IsDead) { continue; }

				calcSupportActionEnemySamuraiSingle(i);
			}
		}

		private void calcSupportActionEnemyPartySingle(int targetIndex)
		{
			// Same rule as the samurai side: non-weapon statuses always land on a fellow enemy.
			foreach (cSupportHit hit in m_SupportHitArray) {
				if (!hit.IsWeapon()) {
					hit.Hit[targetIndex] = true;
				}
			}
		}

		private void calcSupportActionEnemyPartyAll()
		{
			// Marks support hits on each occupied, living enemy slot from 0 to 4.
			for (int i = 0;i < 5;++i) {
				cEnemy enemy = m_Enemy[i];
				if (enemy == null) { continue; }
				if (enemy.IsDead) { continue; }

				calcSupportActionEnemyPartySingle(i);
			}
		}

		private void calcSupportActionEnemyMyself()
		{
			calcSupportActionEnemyPartySingle(m_ActorIndex);
		}
		#endregion

		#region Kunoichi Command Support
		/// <summary>
		/// The rate is a percentage. A stunned target has it multiplied by
		/// BC.SupportActionRateStun, truncated to int. A roll from 0 to 100 hits when it does not
		/// exceed the rate. For example, with rate 40, a roll of 39.5 hits and 40.2 misses, and any
		/// rate of 100 or more always hits.
		/// </summary>
		private bool calcSupportAccuracy(int rate, bool stun)
		{
			bool isHit = true;
			if(stun){
				rate = (int)(rate * BC.SupportActionRateStun);
			}

			float hitRate = UnityEngine.Random.Range(0f, 100f);
			if ((hitRate - rate) > 0)
				isHit = false;

			return isHit;
		}
		#endregion

		#region Kunoichi Command
		/// <summary>
		/// Picks what the kunoichi command does here. Both chakra effects set the element and
		/// amount. ReGenerateHp, Escape and HealHp do nothing in this method. Any effect not listed
		/// is treated as a status buff.
		/// </summary>
		public void CalcKunoichiCommand()
		{
			switch (m_KunoichiCommandData.KunoichiCommandEffect) {
			case eKunoichiCommandEffect.ReGenerateHp:
				break;
			case eKunoichiCommandEffect.GetElementChakra:
				calcKunoichiCommandGetChakra(m_KunoichiCommandData.TargetElement);
				break;
			case eKunoichiCommandEffect.GetRandomChakra:
				calcKunoichiCommandGetChakra();
				break;
			case eKunoichiCommandEffect.Escape:
			case eKunoichiCommandEffect.HealHp:
				break;
			default:
				calcKunoichiCommandStatusBuff();
				break;
			}
		}

		/// <summary>
		/// With no element given, one is drawn at random. The int Range excludes its maximum, so
		/// the result runs from Fire up to the value just before End. The gain always comes from
		/// the command's Param.
		/// </summary>
		private void calcKunoichiCommandGetChakra(eElement element = eElement.None)
		{
			if (element == eElement.None) {
				element = (eElement)UnityEngine.Random.Range((int)eElement.Fire, (int)eElement.End);
			}

			m_MPElement = element;
			m_MPGain = m_KunoichiCommandData.Param;
		}
		#endregion
	}
}
