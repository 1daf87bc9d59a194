using UnityEngine;
using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// The turn flow that the battle scene drives (_Turn): who acts next, the actor's status at the
	/// start of its action, the enemy's command, the automatic command, the cut-in and the damage
	/// dispatch. The numbers are the existing calculations of the other pieces; the PvP twin
	/// (cBattleCalcPvp) does the same per action.
	/// </summary>
	public partial class cBattleCalc : aBattleCalcBase
	{
		#region 行動順

		/// <summary>
		/// Picks the next actor from the order (m_ActorTurnArray, slot m_ActorTurn). Slots 0 to 4
		/// are party slots, 5 to 9 enemy slots. Empty, dead and already performed slots are passed
		/// over; the actor that performedActor pulled forward (a reserve samurai taking a dead
		/// samurai's slot) acts even though its slot was marked performed.
		/// reselect=true reads the current slot again: after quickActorTurn the quickened actor
		/// sits in the slot of the actor that was chosen last.
		/// Returns false when nobody is left; LastActionHero is then set, so the turn ends.
		/// </summary>
		public bool selectActor(bool reselect)
		{
			if (reselect && m_ActorTurn > 0)
			{
				m_ActorTurn -= 1;
			}

			while (m_ActorTurn < Constants.c_BattleOrderMax)
			{
				int turn = m_ActorTurn;
				int index = m_ActorTurnArray[turn];
				m_ActorTurn += 1;

				if (!checkEnableActor(index))
				{
					continue;
				}

				if (index == m_actorSkipIndex)
				{
					m_Performed[index] = false;
					m_actorSkipIndex = -1;
				}

				m_Performer = index;
				if (index < Constants.c_SamuraiCountMax)
				{
					m_ActorSide = eActorSide.Player;
					m_ActorIndex = index;
					m_ActCycle = 1;
				}
				else
				{
					m_ActorSide = eActorSide.Enemy;
					m_ActorIndex = index - Constants.c_SamuraiCountMax;
					// 敵は行動周期の回数だけ続けて行動する
					m_ActCycle = m_Enemy[m_ActorIndex].ActCycle;
					if (m_ActCycle < 1)
					{
						m_ActCycle = 1;
					}
				}

				// この後に行動できる者がいなければ、この者がターン最後の行動者
				m_LastActionHero = true;
				for (int i = m_ActorTurn; i < Constants.c_BattleOrderMax; i++)
				{
					if (checkEnableActor(m_ActorTurnArray[i]))
					{
						m_LastActionHero = false;
						break;
					}
				}

				m_UIMain.SetOrderCursor(turn);

				Debug.Log(eTTY.Battle, "selectActor:" + m_ActorSide.ToString() + "," + m_ActorIndex + ",turn:" + turn);
				return true;
			}

			m_LastActionHero = true;
			return false;
		}

		/// <summary>
		/// True when order slot value index (0 to 9) holds a living actor that may still act this
		/// turn.
		/// </summary>
		private bool checkEnableActor(int index)
		{
			if (index < 0 || index >= Constants.c_BattleOrderMax)
			{
				return false;
			}
			if (m_Performed[index] && index != m_actorSkipIndex)
			{
				return false;
			}
			if (index < Constants.c_SamuraiCountMax)
			{
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
				if (samurai == null) return false;
				if (samurai.IsDead) return false;
			}
			else
			{
				cEnemy enemy = m_Enemy[index - Constants.c_SamuraiCountMax];
				if (enemy == null) return false;
				if (enemy.IsDead) return false;
			}
			return true;
		}

		/// <summary>
		/// The party slot of the first samurai in this turn's order, 0 when the order holds none.
		/// </summary>
		public int getFirstActionSamurai()
		{
			for (int i = 0; i < Constants.c_BattleOrderMax; i++)
			{
				int index = m_ActorTurnArray[i];
				if (index < 0 || index >= Constants.c_SamuraiCountMax)
				{
					continue;
				}
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
				if (samurai == null) continue;
				if (samurai.IsDead) continue;
				return index;
			}
			return 0;
		}

		/// <summary>
		/// Puts the order cursor on the first samurai of the order.
		/// </summary>
		public void initActorCursor()
		{
			m_UIMain.ResetOrderCursor(getFirstActionSamurai());
		}

		/// <summary>
		/// デバッグ(予約侍): the order just built is kept per side, but the enemies act first, so the
		/// party is hit before it acts and the reserve samurai comes in early.
		/// </summary>
		public void setActorTurnArrayDebug()
		{
			int[] order = new int[Constants.c_BattleOrderMax];
			int count = 0;
			for (int i = 0; i < Constants.c_BattleOrderMax; i++)
			{
				if (m_ActorTurnArray[i] >= Constants.c_SamuraiCountMax) order[count++] = m_ActorTurnArray[i];
			}
			for (int i = 0; i < Constants.c_BattleOrderMax; i++)
			{
				if (m_ActorTurnArray[i] >= 0 && m_ActorTurnArray[i] < Constants.c_SamuraiCountMax) order[count++] = m_ActorTurnArray[i];
			}
			for (int i = count; i < Constants.c_BattleOrderMax; i++)
			{
				order[i] = -1;
			}

			m_UIMain.ResetActorOrder();
			string result = "m_ActorTurnArray(debug):";
			for (int i = 0; i < Constants.c_BattleOrderMax; i++)
			{
				m_ActorTurnArray[i] = order[i];
				if (order[i] >= 0)
				{
					m_UIMain.SetActorOrder(order[i], i, false);
				}
				result = result + m_ActorTurnArray[i].ToString() + ",";
			}
			m_UIMain.ResetOrderCursor(getFirstActionSamurai());
			Debug.Log(eTTY.Battle, result);
		}

		/// <summary>
		/// デバッグ(予約侍): only samurai other than the leader take damage, and only until the
		/// reserve samurai has come in.
		/// </summary>
		private bool isDebugReserveSamuraiHit(int index)
		{
			if (index == 0)
			{
				return false;
			}
			return (m_Player.Deck.reserveIndex < 0);
		}

		#endregion

		#region 行動者の状態

		/// <summary>
		/// The actor of the current action as a battle actor (samurai or enemy), null when none.
		/// </summary>
		private cBattleActor getActorBattleActor()
		{
			if (m_ActorSide == eActorSide.Player)
			{
				return getActorSamurai();
			}
			return getActorEnemy();
		}

		/// <summary>
		/// The actor's state at the start of its own action, as in the PvP twin: a stunned actor
		/// loses this action (and wakes at its next one), a down actor gets up, guard and counter
		/// stance end, fear may make it flee or freeze, paralysis stops it. Losing the action marks
		/// the actor performed (checkActorIncapacitate). Returns true when the actor acts under
		/// confusion or anger, so the scene shows that state for a moment before the command.
		/// </summary>
		public bool checkStatus()
		{
			cBattleActor actor = getActorBattleActor();
			if (actor == null)
			{
				return false;
			}
			if (actor.IsDead)
			{
				return false;
			}

			cSamurai samurai = getActorSamurai();
			cEnemy enemy = getActorEnemy();

			// 気絶
			if (actor.Stun)
			{
				if (!actor.AlreadyStun)
				{
					actor.updateStun();
					m_Performed[m_Performer] = true;
					setDisplayBattleStatus(m_Performer);
					return false;
				}
				if (samurai != null) recoveryStun(samurai);
				else recoveryStun(enemy);
			}
			// ダウンは自分の行動まで
			else if (actor.Down)
			{
				if (samurai != null) recoveryDown(samurai);
				else recoveryDown(enemy);
			}

			// 防御・カウンターの構えは自分の行動まで
			if (samurai != null)
			{
				clearGuardSamurai(m_ActorIndex);
				samurai.Interrupt = null;
			}
			else
			{
				clearGuardEnemy(m_ActorIndex);
			}

			// 臆病：逃げ出し(その陣営の最後の一人は逃げない)
			int aliveCount = (samurai != null) ? getAliveSamuraiCount() : getAliveEnemyCount();
			if (!actor.Getaway && actor.checkBattleStatusFearGetaway() && aliveCount > 1)
			{
				actor.Getaway = true;
				m_Performed[m_Performer] = true;
				return false;
			}

			// マヒ・臆病(すくみ)は行動できない
			if (actor.checkBattleStatusIncapacitate() || actor.checkBattleStatusFearBreak())
			{
				m_Performed[m_Performer] = true;
				setDisplayBattleStatus(m_Performer);
				return false;
			}

			setDisplayBattleStatus(m_Performer);

			// 混乱・怒りは一枚絵を見せてから行動
			if (actor.checkBattleStatusConfuse() || actor.checkBattleStatusAngry())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True while the current actor is confused.
		/// </summary>
		public bool checkStatusConfuse()
		{
			cBattleActor actor = getActorBattleActor();
			if (actor == null)
			{
				return false;
			}
			return actor.checkBattleStatusConfuse();
		}

		/// <summary>
		/// True while the current actor is angry.
		/// </summary>
		public bool checkStatusAngry()
		{
			cBattleActor actor = getActorBattleActor();
			if (actor == null)
			{
				return false;
			}
			return actor.checkBattleStatusAngry();
		}

		#endregion

		#region コマンド選択

		/// <summary>
		/// The samurai's command chosen for it (auto battle, confusion, anger); see
		/// cBattleCalcSamuraiAutoCommand. command=false limits it to plain attacks.
		/// </summary>
		public void playerCommandAutoSelect(bool command)
		{
			cBattleCalcSamuraiAutoCommand autoCommand = new cBattleCalcSamuraiAutoCommand(this);
			autoCommand.Think(command);
			m_UIMain.SetCommand3SelectedIndex(autoCommand.selectCommandIndex);
		}

		/// <summary>
		/// The enemy's action: the turn pattern of its data (row m_ActionTurn, column ActCycleNum
		/// within its action cycle), and a target chosen by the action's target rules.
		/// EnemyActionData stays null when the enemy has nothing to do.
		/// </summary>
		public void enemyCommandSelect()
		{
			m_EnemyActionData = null;
			cEnemy enemy = getActorEnemy();
			if (enemy == null)
			{
				return;
			}

			eEnemyAction action = enemy.getTurn(m_ActCycleNum);
			if (action == eEnemyAction.None)
			{
				action = enemy.getEnemyAction(0);
			}
			if (action == eEnemyAction.None)
			{
				return;
			}
			m_EnemyActionData = m_GameParamManager.getEnemyActionData(action);
			if (m_EnemyActionData == null)
			{
				return;
			}

			switch (m_EnemyActionData.Range)
			{
				case eAttackRange.EnemySingle:
					m_TargetIndex = selectEnemyTargetSamurai(m_EnemyActionData);
					break;
				case eAttackRange.PartySingle:
					m_TargetIndex = selectEnemyTargetParty(m_EnemyActionData);
					break;
				case eAttackRange.Myself:
					m_TargetIndex = m_ActorIndex;
					break;
				default:
					m_TargetIndex = -1;
					break;
			}

			Debug.Log(eTTY.Battle, "enemyCommandSelect:" + m_EnemyActionData.ID.ToString() + ",Target:" + m_TargetIndex);
		}

		/// <summary>
		/// A samurai for an enemy's single attack. The action's target rules are read in order
		/// (highest HP, highest hate, weak to the element, random); the first rule that finds
		/// someone decides. With no rule, a random living samurai.
		/// </summary>
		private int selectEnemyTargetSamurai(cEnemyActionData data)
		{
			System.Collections.ArrayList alive = new System.Collections.ArrayList();
			for (int i = 0; i < 5; i++)
			{
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai == null) continue;
				if (samurai.IsDead) continue;
				alive.Add(i);
			}
			if (alive.Count == 0)
			{
				return -1;
			}

			for (int n = 0; n < 5; n++)
			{
				int target = -1;
				switch (data.getSelectTarget(n))
				{
					case eSelectTarget.HighestHP:
						foreach (int i in alive)
						{
							if (target == -1 || m_Player.Deck.getSamuraiOnReserve(i).HP > m_Player.Deck.getSamuraiOnReserve(target).HP)
							{
								target = i;
							}
						}
						break;
					case eSelectTarget.HighestHate:
						foreach (int i in alive)
						{
							if (target == -1 || m_SamuraiHate[i] > m_SamuraiHate[target])
							{
								target = i;
							}
						}
						break;
					case eSelectTarget.WeakEnemy:
						foreach (int i in alive)
						{
							if (m_Player.Deck.getSamuraiOnReserve(i).checkWeakElement(data.Element))
							{
								target = i;
								break;
							}
						}
						break;
					case eSelectTarget.Random:
					case eSelectTarget.EnemyAll:
						target = (int)alive[UnityEngine.Random.Range(0, alive.Count)];
						break;
				}
				if (target >= 0)
				{
					return target;
				}
			}
			return (int)alive[UnityEngine.Random.Range(0, alive.Count)];
		}

		/// <summary>
		/// An enemy of the actor's own side for a single party action: a heal goes to the one with
		/// the lowest HP rate, anything else to a random living ally.
		/// </summary>
		private int selectEnemyTargetParty(cEnemyActionData data)
		{
			int target = -1;
			System.Collections.ArrayList alive = new System.Collections.ArrayList();
			for (int i = 0; i < m_Enemy.Length; i++)
			{
				cEnemy enemy = m_Enemy[i];
				if (enemy == null) continue;
				if (enemy.IsDead) continue;
				alive.Add(i);
				if (target == -1 || enemy.getHPRate() < m_Enemy[target].getHPRate())
				{
					target = i;
				}
			}
			if (alive.Count == 0)
			{
				return m_ActorIndex;
			}
			if (data.isHealCommand)
			{
				return target;
			}
			return (int)alive[UnityEngine.Random.Range(0, alive.Count)];
		}

		/// <summary>
		/// A samurai's special command (icon Typical2) is shown with its cut-in, unless the
		/// samurai acts under confusion.
		/// </summary>
		public void checkCutIn()
		{
			m_CutIn = false;
			if (m_ActorSide != eActorSide.Player)
			{
				return;
			}
			if (m_CommandActionData == null)
			{
				return;
			}
			if (checkStatusConfuse())
			{
				return;
			}
			m_CutIn = m_CommandActionData.isSpecial;
		}

		#endregion

		#region 行動計算

		/// <summary>
		/// The command's level for the samurai (see cBattleCalcCommon.getCommandLevel) for the
		/// current command.
		/// </summary>
		private int getCommandLevel(cSamurai samurai)
		{
			return cBattleCalcCommon.getCommandLevel(samurai, m_CommandActionData);
		}

		/// <summary>
		/// Works out the current action: the statuses it carries, then hit, damage, heal, down and
		/// stun per target by its range, then the special effects. Nothing changes on the actors
		/// until actionFeedback. Running it again for the same action starts from a clean result.
		/// </summary>
		public void calcAction()
		{
			m_BattleStatus.Clear();
			m_SupportHitArray.Clear();
			m_ReflexDamage = 0;
			m_ReflexToAbsorption = 0;
			m_ReflexToInvalid = false;
			m_SlipDown = false;
			m_Heal = 0;
			m_InterruptDamage = 0;
			m_InterruptElementCritical = false;

			calcStatusAction();

			if (m_ActorSide == eActorSide.Player)
			{
				calcActionSamurai();
			}
			else
			{
				calcActionEnemy();
			}
		}

		private void calcActionSamurai()
		{
			if (m_CommandActionData == null)
			{
				return;
			}
			cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
			if (samurai == null)
			{
				return;
			}

			// 付加状態
			if (m_CommandActionData.AddStatus != eBattleStatus.None)
			{
				cBattleStatus status = cBattleCalcCommon.createBattleStatus(m_CommandActionData.ID);
				if (status != null)
				{
					m_BattleStatus.Add(status);
					m_SupportHitArray.Add(new cSupportHit(m_CommandActionData.ID, m_StatusAction));
				}
			}
			// 武器効果は物理攻撃で発動
			cWeapon weapon = samurai.getWeapon();
			if (m_CommandActionData.Icon == eCommandActionIcon.Physical && weapon != null && weapon.Effect != eWeaponEffect.None)
			{
				calcWeaponEffectBattleStatus();
			}

			bool support = checkActionIsSupport();
			switch (m_CommandActionData.Range)
			{
				case eAttackRange.EnemySingle:
					calcActionSamuraiEnemySingle(m_TargetIndex);
					break;
				case eAttackRange.EnemyAll:
					if (support)
					{
						calcSupportActionSamuraiEnemyAll();
					}
					else
					{
						calcActionSamuraiEnemyAll();
					}
					break;
				case eAttackRange.PartySingle:
					calcActionSamuraiHeal();
					calcActionSamuraiPartySingle(m_TargetIndex);
					break;
				case eAttackRange.PartyAll:
					calcActionSamuraiHeal();
					if (support)
					{
						calcSupportActionSamuraiPartyAll();
					}
					else
					{
						calcActionSamuraiPartyAll();
					}
					break;
				case eAttackRange.Myself:
					calcActionSamuraiMyself();
					break;
			}

			// 特殊効果
			if (m_CommandActionData.SpecialData != null)
			{
				m_SpecialAction.isPvp = false;
				m_SpecialAction.SamuraiDeck = m_Player.Deck;
				m_SpecialAction.Enemy = m_Enemy;
				m_SpecialAction.SamuraiMax = Constants.c_SamuraiCountMax;
				m_SpecialAction.EnemyMax = m_Enemy.Length;
				m_SpecialAction.calcAction(m_CommandActionData.SpecialData, m_CommandActionData.Range, m_CommandActionData.Name, m_ActorIndex, m_TargetIndex, getCommandLevel(samurai), this);
			}
		}

		private void calcActionEnemy()
		{
			if (m_EnemyActionData == null)
			{
				return;
			}
			if (getActorEnemy() == null)
			{
				return;
			}

			// 付加状態
			if (m_EnemyActionData.AddStatus != eBattleStatus.None)
			{
				m_BattleStatus.Add(new cBattleStatus(m_EnemyActionData.AddStatus, m_EnemyActionData.AddStatusParam, m_EnemyActionData.AddStatusTurn, m_EnemyActionData.Name));
				m_SupportHitArray.Add(new cSupportHit(m_StatusAction));
			}

			bool support = checkActionIsSupport();
			switch (m_EnemyActionData.Range)
			{
				case eAttackRange.EnemySingle:
					if (support)
					{
						calcSupportActionEnemySamuraiSingle(m_TargetIndex);
					}
					else
					{
						calcActionEnemySamuraiSingle(m_TargetIndex);
					}
					break;
				case eAttackRange.EnemyAll:
					if (support)
					{
						calcSupportActionEnemySamuraiAll();
					}
					else
					{
						calcActionEnemySamuraiAll();
					}
					break;
				case eAttackRange.PartySingle:
					calcActionEnemyHeal();
					calcActionEnemyPartySingle(m_TargetIndex);
					break;
				case eAttackRange.PartyAll:
					calcActionEnemyHeal();
					if (support)
					{
						calcSupportActionEnemyPartyAll();
					}
					else
					{
						calcActionEnemyPartyAll();
					}
					break;
				case eAttackRange.Myself:
					calcActionEnemyMyself();
					break;
			}
		}

		/// <summary>
		/// A samurai's heal: MAtk by the command's parameter at its level, the heal-rate status and
		/// a random 0.90 to 1.09, as the PvP twin (CalcActionHeal).
		/// </summary>
		private void calcActionSamuraiHeal()
		{
			if (!m_CommandActionData.isHealCommand) { return; }
			cSamurai attacker = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);

			int healMAtk = attacker.MAtk;
			float skillRate = m_CommandActionData.getParam(getCommandLevel(attacker)) / 100f;
			float rateParam = attacker.getBattleStatusHealRate();
			float rand = 0.9f + (UnityEngine.Random.Range(0, 20) / 100f);
			m_Heal = (int)(healMAtk * skillRate * rateParam * rand);
		}

		private void calcActionSamuraiEnemyAll()
		{
			for (int i = 0; i < 5; ++i) {
				cEnemy enemy = m_Enemy[i];
				if (enemy == null) { continue; }
				if (enemy.IsDead) { continue; }

				calcActionSamuraiEnemySingle(i);
			}
		}

		/// <summary>
		/// A samurai's attack on one enemy, the samurai side of calcActionEnemySamuraiSingle with
		/// the samurai's factors of the PvP twin (command level, weapon element). A support command
		/// only rolls its statuses. recalc keeps the hit already rolled.
		/// </summary>
		private void calcActionSamuraiEnemySingle(int targetIndex, bool recalc = false)
		{
			if (targetIndex < 0 || targetIndex >= 5) { return; }
			cSamurai attacker = m_Player.Deck.getSamuraiOnReserve(m_ActorIndex);
			cEnemy defender = m_Enemy[targetIndex];
			if (attacker == null || defender == null) { return; }

			if (checkActionIsSupport()) {
				if (0 < m_BattleStatus.Count) {
					calcSupportActionSamuraiEnemySingle(targetIndex);
				}
				return;
			}

			int atkLuck = attacker.Luck;
			int defLuck = defender.Luck;

			bool hit = cBattleCalcCommon.calcAccuracy(atkLuck, defLuck);
			if (attacker.checkBattleStatusDirectHit()) {
				hit = true;
			}

			bool absorption = defender.checkAbsorptionElement(m_CommandActionData.Element);
			bool reflex = defender.checkReflexElement(m_CommandActionData.Element);

			if (absorption || reflex) {
				hit = true;
			}

			if (m_UIMain.DebugPursuit || m_UIMain.DebugAllAttack || m_UIMain.DebugMortalSamurai) {
				hit = true;
			}

			if (recalc) {
				hit = m_Hit[targetIndex];
			}

			m_Hit[targetIndex] = hit;

			bool critical = false;
			bool elementCritical = false;
			int damage = 0;
			int totalDamage = 0;
			float resistRate = 1.0f;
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

				switch (m_CommandActionData.AttackType){
				case eAttackType.Physical:
					spAtk = attacker.Sp_Atk;
					spDef = defender.Sp_Def;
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

				// 属性無効の敵
				if (!invalidDamage && m_CommandActionData.EnableResistElement && defender.getInvalidElement(m_CommandActionData.Element)) {
					invalidDamage = true;
				}

				bool total = false;
				if (m_CommandActionData.Range == eAttackRange.EnemyAll){
					total = true;
				}

				if (!invalidDamage && !absorption && !reflex && m_CommandActionData.AttackType != eAttackType.Magic) {
					critical = cBattleCalcCommon.calcCritical(spAtk, spDef, total, defender.Stun);
					if (attacker.checkBattleStatusCritical()) {
						critical = true;
					}
				}

				if (!invalidDamage){
					totalDamage = cBattleCalcCommon.calcBaseDamage(Atk,Def);
				}

				float Rate = m_CommandActionData.getParam(getCommandLevel(attacker)) / 100f;	// 技発動率
				float CriticalRate = 1.0f;				// 急所依存値
				if (critical) {
					CriticalRate = BC.DamageRateCritical;
					down = true;
				}

				float WeakRate = 1.0f;
				if (defender.checkWeakElement(m_CommandActionData.Element) && !invalidDamage)
				{
					WeakRate = BC.DamageRateWeak;
					elementCritical = true;
					if (m_CommandActionData.EnableDown) {
						down = true;
					}
				}

				// 武器属性が弱点ならダメージのみ上がる(ダウンはしない)
				float WeaponElementRate = 1.0f;
				if (defender.checkWeakElement(attacker.WeaponElement))
				{
					WeaponElementRate = BC.DamageRateWeak;
				}

				AtkRateElement = attacker.getBattleStatusElementRate(m_CommandActionData.Element);
				if (m_CommandActionData.EnableResistElement) {
					DefRateElement = defender.getBattleStatusAntiElementRate(m_CommandActionData.Element);
					resistRate = (100-defender.getResistElement(m_CommandActionData.Element))/100f;
					if (resistRate < 0) {
						resistRate = 0;
					}
				}

				float Random = cBattleCalcCommon.calcDamageRandomRate();				// 変動値
				damage = (int)(totalDamage * Rate * CriticalRate * WeakRate * WeaponElementRate * Random * DmgRate * AntiRate * AtkRateElement * DefRateElement * resistRate);
				// デバフ判定
				if (defender.checkBattleStatusDebility()) {
					damage = damage * BC.DebilityDamage / 100;
				}
				// 属性補正判定
				damage = cBattleCalcCommon.calcDamageByElement(damage, attacker.Element, defender.Element);
				if(damage == 0){
					down = false;
					critical = false;
					elementCritical = false;
				}

				if (m_UIMain.DebugMortalSamurai) {
					damage = 99999;
				}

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
						if(attacker.checkAbsorptionElement(defElement)){
							m_ReflexToAbsorptionRate = attacker.getAbsorptionElement(defElement);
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
					down = false;
					elementCritical = false;
				}
				else if(!invalidDamage && 0 < m_BattleStatus.Count){

					calcSupportActionSamuraiEnemySingle(targetIndex);

				}

				if (down && !defender.Down && !defender.IsGuard) {
					down = cBattleCalcCommon.calcDown(attacker.Care, defender.Care, defender.getResistDown());
				}
				else if (defender.Down && !defender.Stun) {
					stun = cBattleCalcCommon.calcStun(critical, elementCritical, m_CommandActionData.EnableDown);
					down = false;
				}
				else {
					down = false;
					stun = false;
				}
			}

			else {
				m_SlipDown = cBattleCalcCommon.calcSlip(m_CommandActionData);
			}

			m_Critical[targetIndex] = critical;
			m_ElementCritical[targetIndex] = elementCritical;
			m_Damage[targetIndex] = damage;
			m_ResistElementRate[targetIndex] = resistRate;
			m_Down[targetIndex] = down;
			m_Stun[targetIndex] = stun;
			m_Break[targetIndex] = @break;
		}

		#endregion
	}
}
