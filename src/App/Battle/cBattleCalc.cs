/*
 * Holds the combat state for a battle: turn order, which actors have already acted, the current
 * actor and target, and per-target results of the current action such as hits, damage, criticals,
 * absorption and reflection. Actor slots 0–4 are the player's samurai from the deck reserve, and
 * slots 5–9 are enemies, whose index in m_Enemy is the slot minus 5. Before each action,
 * resetActionParam clears the per-action results. setActorTurnArray builds the order from
 * randomized agility. After an actor finishes, performedFeedback marks it as done and applies
 * end-of-turn status effects such as poison and debility. The copy constructor snapshots this
 * state: its own arrays and lists are copied element by element, while the objects they refer to
 * are shared with the source.
 */
using UnityEngine;
using Samurai.ThreeD;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.App.Battle {

	public partial class cBattleCalc : aBattleCalcBase {

		/// <summary>
		/// Name of the model node that cUtility.SearchObjectFromName looks up, so that damage
		/// popups appear at that node of the samurai or enemy model.
		/// </summary>
		private const string CenterNodeName = "Bip001 Pelvis";

		/// <summary>
		/// Side that gets the opening turn; resetPerformedFlag uses it to mark every slot of the
		/// other side as already performed.
		/// </summary>
		public enum eAdvantage {
			None,
			Player,
			Enemy,
		}
		private eAdvantage m_Advantage = eAdvantage.None;
		/// <summary>
		/// -1 means no actor is forced first. When it equals a samurai slot, setActorTurnArray
		/// gives that samurai float.MaxValue agility, so it is placed ahead of any other actor.
		/// </summary>
		private int m_QuickActorIndex = -1;
		/// <summary>
		/// One flag per actor slot: 0–4 are samurai and 5–9 are enemies. Set slots are skipped when
		/// the turn order is built.
		/// </summary>
		private bool[] m_Performed = new bool[10];
		public bool[] Performed
		{
			get { return m_Performed; }
		}
		/// <summary>
		/// Turn order for the current round. Each entry is an actor slot from 0 to 9, and -1 fills
		/// the positions after the last actor that can act.
		/// </summary>
		private int[] m_ActorTurnArray = new int[10];
		private cSceneControllerBattleMain m_BattleMain;
		private cPrefabControllerBattleUIMain m_UIMain;
		private cBattleEffectBuffer m_BattleEffectBuffer;
		private cBattleDemo m_BattleDemo;
		public cBattleDemo BattleDemo
		{
			get { return m_BattleDemo; }
			set { m_BattleDemo = value; }
		}
		public cPrefabControllerBattleUIMain UIMain
		{
			get { return m_UIMain; }
			// The effect buffer is created only on the first assignment, when it is still null.
			// Later assignments replace m_UIMain but leave the existing buffer as it is.
			set 
			{
				m_UIMain = value;
				if (m_BattleEffectBuffer == null )
				{
					// m_UIMainが空の状態でEffBufferを生成するとPoolManager内で
					// EffectManagerを生成する前に
					// EffectManagerへアクセスしてエラーに成る為。
					m_BattleEffectBuffer = new cBattleEffectBuffer(m_UIMain);
				}
			}
		}
		public cBattleEffectBuffer BattleEffectBuffer
		{
			get { return m_BattleEffectBuffer; }
			set { m_BattleEffectBuffer = value; }
		}
		private cBattleCalcSamuraiSkill m_BattleCalcSamuraiSkill;
		public cBattleCalcSamuraiSkill BattleCalcSamuraiSkill
		{
			get { return m_BattleCalcSamuraiSkill; }
			set { m_BattleCalcSamuraiSkill = value; }
		}
		private cBattleCalcEnemySkill m_BattleCalcEnemySkill;
		public cBattleCalcEnemySkill BattleCalcEnemySkill
		{
			get { return m_BattleCalcEnemySkill; }
			set { m_BattleCalcEnemySkill = value; }
		}
		private int m_Turn = 0;
		public int Turn
		{
			get { return m_Turn; }
			set { m_Turn = value; }
		}
		private eActorSide m_ActorSide;
		public eActorSide ActorSide
		{
			get { return m_ActorSide; }
			set { m_ActorSide = value; }
		}
		private int m_ActorIndex;	
		public int ActorIndex
		{
			get { return m_ActorIndex; }
			set { m_ActorIndex = value; }
		}
		private int m_TargetIndex;
		public int TargetIndex
		{
			get { return m_TargetIndex; }
			set { m_TargetIndex = value; }
		}
		private int m_Performer;
		public int Performer
		{
			get { return m_Performer; }
			set { m_Performer = value; }
		}
		public int QuickActorIndex
		{
			get { return m_QuickActorIndex; }
			set { m_QuickActorIndex = value; }
		}
		private bool m_ExemptMP;		
		public bool ExemptMP
		{
			get { return m_ExemptMP; }
			set { m_ExemptMP = value; }
		}
		private bool m_ExemptChakra;
		public bool ExemptChakra
		{
			get { return m_ExemptChakra; }
			set { m_ExemptChakra = value; }
		}
		private bool m_CutIn;		
		public bool CutIn
		{
			get { return m_CutIn; }
			set { m_CutIn = value; }
		}
		private bool m_LastActionHero;
		public bool LastActionHero
		{
			get { return m_LastActionHero; }
			set { m_LastActionHero = value; }
		}
		private int m_ActorTurn = 0;
		private cGameParamManager m_GameParamManager;
		private cPlayer m_Player;
		private bool m_AllAttack;
		private eElement m_MPElement;
		private int m_MPGain;
		private cEnemy[] m_Enemy = new cEnemy[5];
		public cEnemy[] Enemy
		{
			get { return m_Enemy; }
		}
		private cCommandActionData m_CommandActionData;
		public cCommandActionData CommandActionData
		{
			get { return m_CommandActionData; }
			// Command action data and kunoichi command data exclude each other: setting either one
			// clears the other, so at most one command source is set at a time.
			set 
			{
				m_CommandActionData = value;
				m_KunoichiCommandData = null;
			}
		}
		private cEnemyActionData m_EnemyActionData;
		public cEnemyActionData EnemyActionData
		{
			get { return m_EnemyActionData; }
			set { m_EnemyActionData = value; }
		}
		private cKunoichiCommandData m_KunoichiCommandData;
		public cKunoichiCommandData KunoichiCommandData
		{
			get {return m_KunoichiCommandData;}
			set 
			{
				m_CommandActionData = null;
				m_KunoichiCommandData = value;
			}
		}
		private uint[] m_EnemyResult = new uint[5];
		/// <summary>
		/// This array and the five-element result arrays below (damage, critical, element critical,
		/// resist, absorption, reflection, down, stun, break) hold per-target results of the
		/// current action by target slot, and resetActionParam zeroes them.
		/// </summary>
		private bool[] m_Hit = new bool[5];
		public bool[] Hit
		{
			get{ return m_Hit; }
		}
		/// <summary>
		/// Cleared by resetActionParam at the start of each action and copied entry by entry by the
		/// copy constructor.
		/// </summary>
		private System.Collections.ArrayList m_SupportHitArray = new System.Collections.ArrayList();
		public System.Collections.ArrayList SupportHitArray
		{
			get { return m_SupportHitArray; }
		}
		private int[] m_Damage = new int[5];
		public int[] Damage
		{
			get { return m_Damage; }
		}
		private bool[] m_Critical = new bool[5];
		public bool[] Critical
		{
			get { return m_Critical; }
		}
		private bool[] m_Break = new bool[5];
		private bool[] m_ElementCritical = new bool[5];
		public bool[] ElementCritical
		{
			get { return m_ElementCritical; }
		}
		private float[] m_ResistElementRate = new float[5];
		public float[] ResistElementRate
		{
			get { return m_ResistElementRate; }
		}
		private float[] m_AbsorptionRate = new float[5];
		public float[] AbsorptionRate
		{
			get { return m_AbsorptionRate; }
		}
		private int[] m_Absorption = new int[5];
		public int[] Absorption
		{
			get { return m_Absorption; }
		}
		private float[] m_ReflexRate = new float[5];
		public float[] ReflexRate
		{
			get { return m_ReflexRate; }
		}
		/// <summary>
		/// Reflection results are single values for the whole action, not per target, and are reset
		/// with the other action results.
		/// </summary>
		private int m_ReflexDamage;
		public int ReflexDamage
		{
			get { return m_ReflexDamage; }
		}
		private float m_ReflexToAbsorptionRate;
		public float ReflexToAbsorptionRate
		{
			get { return m_ReflexToAbsorptionRate; }
		}
		private int m_ReflexToAbsorption;
		public int ReflexToAbsorption
		{
			get { return m_ReflexToAbsorption; }
		}
		private bool m_ReflexToInvalid;
		public bool ReflexToInvalid
		{
			get { return m_ReflexToInvalid; }
		}		
		private bool m_SlipDown;
		public bool SlipDown
		{
			get { return m_SlipDown; }
		}
		private bool[] m_Down = new bool[5];
		public bool[] Down
		{
			get { return m_Down; }
		}
		private bool[] m_Stun = new bool[5];
		public bool[] Stun
		{
			get { return m_Stun; }
		}
		private bool m_LastActionIsDown;
		private int m_Heal;
		public int Heal
		{
			get { return m_Heal; }
			set { m_Heal = value; }
		}
		private int m_InterruptDamage;
		public int InterruptDamage
		{
			get { return m_InterruptDamage; }
			set { m_InterruptDamage = value; }
		}
		private bool m_InterruptElementCritical;
		public bool InterruptElementCritical
		{
			get { return m_InterruptElementCritical; }
			set { m_InterruptElementCritical = value; }
		}
		private bool m_StatusAction;
		/// <summary>
		/// True until set otherwise through the property; the constructor sets it to true again.
		/// </summary>
		private bool m_FirstAction = true;
		public bool FirstAction
		{
			get{ return m_FirstAction; }
			set { m_FirstAction = value; }
		}	
		private System.Collections.ArrayList m_BattleStatus = new System.Collections.ArrayList();
		public System.Collections.ArrayList BattleStatus
		{
			get { return m_BattleStatus; }
		}
		private bool m_EscapeFailedFlag = false;
		public bool EscapeFailedFlag
		{
			get { return m_EscapeFailedFlag; }
			set { m_EscapeFailedFlag = value; }
		}
		/// <summary>
		/// Number of actions the current actor gets in this turn. checkActCycle raises it when the
		/// actor downed something this action, and m_ActCycleNum counts the actions already taken.
		/// </summary>
		private int m_ActCycle = 1;
		public int ActCycle
		{
			get { return m_ActCycle; }
			set { m_ActCycle = value; }
		}
		private int m_ActCycleNum = 0;
		public int ActCycleNum
		{
			get { return m_ActCycleNum; }
			set { m_ActCycleNum = value; }
		}
		private int m_actionFeedbackCounter;
		private bool m_actionFeedbackReturn;
		private int m_actionFeedbackCounter2 = 0;
		private eKunoichi m_ChakraKunoichiMulti = eKunoichi.None;
		public eKunoichi ChakraKunoichiMulti
		{
			set { m_ChakraKunoichiMulti = value; }
		}
		private System.Collections.ArrayList m_KunoichiCommandArray = new System.Collections.ArrayList();
		public System.Collections.ArrayList KunoichiCommandArray
		{
			get { return m_KunoichiCommandArray; }
		}
		private bool[] m_SamuraiDead = new bool[5];
		private int[] m_SamuraiHate = new int[5];
		/// <summary>
		/// Snapshot taken in resetActionParam of which enemy slots were dead before the action; an
		/// empty slot counts as dead.
		/// </summary>
		private bool[] m_isEnemyDeadOnStart = new bool[5];
		public bool[] isEnemyDeadOnStart
		{
			get { return m_isEnemyDeadOnStart; }
		}
		private cBattleCalcSpecialAction m_SpecialAction;
		private bool m_AlreadyDownAllEnemy;
		/// <summary>
		/// Sum of the leader's and the friend samurai's luck, computed once in the constructor.
		/// </summary>
		private uint m_BonusRate = 0;
		public uint BonusRate
		{
			get { return m_BonusRate; }
		}
		private bool m_isWeakBonusAdded = false;
		private bool m_isCriticalBonusAdded = false;
		private bool m_isAllAttackBonusAdded = false;
		private cKunoichiPursuit m_KunoichiPursuit = null;
		public cKunoichiPursuit Pursuit
		{
			get { return m_KunoichiPursuit; }
		}

		/// <summary>
		/// When true, setActorTurnArray only logs the existing order and keeps it instead of
		/// rebuilding it.
		/// </summary>
		private bool m_GuardSetActorTurnArray = false;
		public bool GuardSetActorTurnArray
		{
			get { return m_GuardSetActorTurnArray; }
			set { m_GuardSetActorTurnArray = value; }
		}

		private int m_actorSkipIndex = -1;

		/// <summary>
		/// 合技A時の入力情報
		/// </summary>
		private cCooperationResult m_CooperationAResult = null;
		/// <summary>
		/// 合技C時の入力情報
		/// </summary>
		private cCooperationResult m_CooperationCResult = null;
		/// <summary>
		/// 合技D時の入力情報
		/// </summary>
		private cCooperationResult m_CooperationDResult = null;

		/// <summary>
		/// Gets the parameter manager from the game manager singleton, and m_Player from it, before
		/// resetActionParam runs, because that call relies on this state. m_Enemy is still all null
		/// at this point, so resetActionParam marks every enemy slot as dead at start. Example:
		/// with leader luck 10 and friend luck 5, BonusRate becomes 15; a missing samurai adds
		/// nothing.
		/// </summary>
		public cBattleCalc (cSceneControllerBattleMain parent)
		{
			this.m_BattleMain = parent;
			this.m_GameParamManager = cGameManager.GetInstance().ParamManager;
			this.m_Player = m_GameParamManager.Player;
			this.m_Turn = 0;
			this.resetActionParam();
			this.resetPerformedFlag();
			this.m_FirstAction = true;
			this.m_EscapeFailedFlag = false;

			for (int i=0; i<5; i++){
				this.m_SamuraiDead[i] = false;
				this.m_SamuraiHate[i] = 0;
			}
			this.m_SpecialAction = new cBattleCalcSpecialAction();
			this.m_SpecialAction.BattleCalc = this;

			m_BonusRate = 0;
			m_isWeakBonusAdded = false;
			m_isCriticalBonusAdded = false;
			m_isAllAttackBonusAdded = false;

			// リーダーサムライ
			cSamurai leaderSamurai = m_Player.Deck.getLeaderSamurai();
			if (leaderSamurai != null)
			{
				// Luck is cast to uint before it is added.
				m_BonusRate += (uint)leaderSamurai.SamuraiLuck;
			}

			// フレンドサムライ
			cSamurai friendSamurai = m_Player.Deck.getFriendSamuraiNoGuest();
			if (friendSamurai != null)
			{
				m_BonusRate += (uint)friendSamurai.SamuraiLuck;
			}
		}

		/// <summary>
		/// UIMain is set through its property rather than the field. Because this object's effect
		/// buffer is still null, the setter creates a fresh cBattleEffectBuffer for the copy from
		/// the source's UI. The enemies, action data, skill calculators, special action and pursuit
		/// are shared references, so changing them changes the source too.
		/// </summary>
		public cBattleCalc (cBattleCalc src)
		{
			this.m_Advantage = src.m_Advantage;
			this.m_BattleMain = src.m_BattleMain;
			this.UIMain = src.m_UIMain;
			this.m_BattleDemo = src.m_BattleDemo;
			this.m_BattleCalcSamuraiSkill = src.m_BattleCalcSamuraiSkill;
			this.m_BattleCalcEnemySkill = src.m_BattleCalcEnemySkill;
			this.m_Turn = src.m_Turn;
			this.m_ActorSide = src.m_ActorSide;
			this.m_ActorIndex = src.m_ActorIndex;
			this.m_TargetIndex = src.m_TargetIndex;
			this.m_Performer = src.m_Performer;
			this.m_QuickActorIndex = src.m_QuickActorIndex;
			this.m_ExemptMP = src.m_ExemptMP;
			this.m_ExemptChakra = src.m_ExemptChakra;
			this.m_CutIn = src.m_CutIn;
			this.m_LastActionHero = src.m_LastActionHero;
			this.m_ActorTurn = src.m_ActorTurn;
			this.m_MPElement = src.m_MPElement;
			this.m_MPGain = src.m_MPGain;
			// Both arrays have 10 elements in both objects, so the loops copy every slot.
			for (int i=0; i<m_Performed.Length; i++){
				this.m_Performed[i] = src.m_Performed[i];
			}
			for (int i=0; i<m_ActorTurnArray.Length; i++){
				this.m_ActorTurnArray[i] = src.m_ActorTurnArray[i];
			}
			this.m_GameParamManager = src.m_GameParamManager;
			this.m_Player = src.m_Player;
			this.m_FirstAction = src.m_FirstAction;
			this.m_EscapeFailedFlag = src.m_EscapeFailedFlag;
			for (int i=0; i<5; i++){
				this.m_Enemy[i] = src.m_Enemy[i];
				this.m_EnemyResult[i] = src.m_EnemyResult[i];
			}
			this.m_CommandActionData = src.m_CommandActionData;
			this.m_EnemyActionData = src.m_EnemyActionData;
			this.m_KunoichiCommandData = src.m_KunoichiCommandData;
			for (int i=0; i<5; i++){
				this.m_Hit[i] = src.m_Hit[i];
				this.m_Damage[i] = src.m_Damage[i];
				this.m_Critical[i] = src.m_Critical[i];
				this.m_ElementCritical[i] = src.m_ElementCritical[i];
				this.m_ResistElementRate[i] = src.m_ResistElementRate[i];
				this.m_AbsorptionRate[i] = src.m_AbsorptionRate[i];
				this.m_Absorption[i] = src.m_Absorption[i];
				this.m_ReflexRate[i] = src.m_ReflexRate[i];
				this.m_Down[i] = src.m_Down[i];
				this.m_Stun[i] = src.m_Stun[i];
				this.m_SamuraiDead[i] = src.m_SamuraiDead[i];
				this.m_SamuraiHate[i] = src.m_SamuraiHate[i];
				this.m_Break[i] = src.m_Break[i];
			}
			this.m_Heal = src.m_Heal;
			this.m_InterruptDamage = src.m_InterruptDamage;
			this.m_ReflexDamage = src.m_ReflexDamage;
			this.m_ReflexToAbsorptionRate = src.m_ReflexToAbsorptionRate;
			this.m_ReflexToAbsorption = src.m_ReflexToAbsorption;
			this.m_ReflexToInvalid = src.m_ReflexToInvalid;
			this.m_SlipDown = src.m_SlipDown;
			this.m_LastActionIsDown = src.m_LastActionIsDown;
			this.m_InterruptElementCritical = src.m_InterruptElementCritical;
			this.m_ActCycle = src.m_ActCycle;
			this.m_ActCycleNum = src.m_ActCycleNum;
			for (int i=0; i<src.m_BattleStatus.Count; i++){
				this.m_BattleStatus.Add(src.m_BattleStatus[i]);
			}
			for (int i=0; i<src.m_SupportHitArray.Count; i++){
				this.m_SupportHitArray.Add(src.m_SupportHitArray[i]);
			}
			this.m_actionFeedbackCounter = src.m_actionFeedbackCounter;
			this.m_actionFeedbackCounter2 = src.m_actionFeedbackCounter2;
			this.m_actionFeedbackReturn = src.m_actionFeedbackReturn;
			this.m_StatusAction = src.m_StatusAction;
			for (int i=0; i<src.m_KunoichiCommandArray.Count; i++){
				this.m_KunoichiCommandArray.Add(src.m_KunoichiCommandArray[i]);
			}
			this.m_ChakraKunoichiMulti = src.m_ChakraKunoichiMulti;
			for (int i=0; i<m_isEnemyDeadOnStart.Length; i++)
			{
				m_isEnemyDeadOnStart[i] = src.m_isEnemyDeadOnStart[i];
			}
			this.m_SpecialAction = src.m_SpecialAction;
			this.m_AlreadyDownAllEnemy = src.m_AlreadyDownAllEnemy;
			this.m_BonusRate = src.m_BonusRate;
			this.m_KunoichiPursuit = src.m_KunoichiPursuit;
		}

		/// <summary>
		/// Read straight from the battle scene controller each time, not cached.
		/// </summary>
		public bool BossFlag
		{
			get { return m_BattleMain.BossFlag; }
		}

		public bool PvpFlag
		{
			get { return (m_BattleMain.Mode == cSceneControllerBattleMain.eMode.PVPStandard); }
		}

		/// <summary>
		/// Only Player and Enemy change the advantage and recompute the performed flags. Any other
		/// value returns early, leaving both the previous advantage and the flags unchanged.
		/// </summary>
		public void setAdvantage(cEnemyParty.eAdvantage advantage)
		{
			switch (advantage)
			{
				case cEnemyParty.eAdvantage.Player:
					this.m_Advantage = eAdvantage.Player;
					break;
				case cEnemyParty.eAdvantage.Enemy:
					this.m_Advantage = eAdvantage.Enemy;
					break;
				default:
					return;
			}
			this.resetPerformedFlag();
		}
		/// <summary>
		/// Does not touch the performed flags; the change takes effect at the next
		/// resetPerformedFlag call.
		/// </summary>
		public void clearAdvantage()
		{
			this.m_Advantage = eAdvantage.None;
		}

		public cBattleConstantsData BC
		{
    		get { return m_GameParamManager.BattleConstantsData; }
		}

		/// <summary>
		/// The leader is always samurai slot 0 on the Player1 side.
		/// </summary>
		public bool isLeaderSamurai ()
		{
			if (this.m_ActorSide == eActorSide.Player1 && 
			    this.m_ActorIndex == 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The friend slot comes from the deck each call, so it follows any change to the deck.
		/// </summary>
		public bool isFriendSamurai ()
		{
			var deck = m_Player.Deck;
			if (this.m_ActorSide == eActorSide.Player1 && 
			    this.m_ActorIndex == deck.getFriendSamuraiIndex())
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Clears everything that belongs to one action. With keepActor true, as checkActCycle
		/// calls it, the actor and its cycle counters survive so the same actor can act again. It
		/// should run after m_Enemy is filled, because it snapshots each enemy's death state and
		/// the all-enemies-down check.
		/// </summary>
		public void resetActionParam(bool keepActor=false)
		{
			if (!keepActor)
			{
				this.m_ActorIndex = -1;
				this.m_ActCycle = 1;
				this.m_ActCycleNum = 0;
			}
			this.m_TargetIndex            = -1;
			this.m_ExemptMP               = false;
			this.m_ExemptChakra           = false;
			this.m_CutIn                  = false;
			this.m_Heal                   = 0;
			this.m_InterruptDamage        = 0;
			this.m_InterruptElementCritical = false;
			this.m_CommandActionData      = null;
			this.m_EnemyActionData        = null;
			this.m_KunoichiCommandData    = null;
			this.m_LastActionHero         = false;
			for (int i=0; i<5; i++){
				this.m_Hit[i]                 = false;
				this.m_Damage[i]              = 0;
				this.m_Critical[i]            = false;
				this.m_ElementCritical[i]     = false;
				this.m_ResistElementRate[i]   = (float)0.0;
				this.m_AbsorptionRate[i]      = (float)0.0;
				this.m_Absorption[i]          = 0;
				this.m_ReflexRate[i]          = (float)0.0;
				this.m_Down[i]                = false;
				this.m_Stun[i]                = false;
				this.m_Break[i]               = false;
			}
			this.m_ReflexDamage           = 0;
			this.m_ReflexToAbsorptionRate = (float)0.0;
			this.m_ReflexToAbsorption     = 0;
			this.m_ReflexToInvalid        = false;
			this.m_SlipDown               = false;
			this.m_LastActionIsDown       = false;
			this.m_ChakraKunoichiMulti      = eKunoichi.None;
			this.m_BattleStatus.Clear();
			this.m_SupportHitArray.Clear();
			this.m_actionFeedbackCounter  = 0;
			this.m_actionFeedbackCounter2 = 0;
			this.m_AllAttack = false;
			this.m_StatusAction             = false;
			// m_isEnemyDeadOnStart and m_Enemy both have 5 elements, so every enemy slot is
			// visited.
			for (int i=0; i<m_isEnemyDeadOnStart.Length; i++)
			{
				if (this.m_Enemy[i] != null)
				{
					this.m_isEnemyDeadOnStart[i] = this.m_Enemy[i].IsDead;
				}
				else
				{
					this.m_isEnemyDeadOnStart[i] = true;
				}
			}
			// Recorded before the action so that later code can tell whether every enemy was
			// already down when the action began.
			this.m_AlreadyDownAllEnemy = this.checkDownAllEnemy();

			//合技処理初期化
			initCooperation();

			this.m_KunoichiPursuit = null;
		}

		/// <summary>
		/// Revives the reserve samurai at the given slot: it clears the getaway, dead and hate
		/// state, then refreshes HP, MP and chakra on both order-list UI items. An empty slot
		/// returns early, and a missing UI item is skipped.
		/// </summary>
		public void continueSamurai(int index)
		{
			cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
			if (samurai == null) return;

			samurai.Resurrection();
			samurai.Getaway = false;
			m_SamuraiDead[index] = false;
			m_SamuraiHate[index] = 0;

			cPrefabControllerBattleUIOrderItem orderItem = m_UIMain.GetActorOrder(index);
			cPrefabControllerBattleUIOrderItem orderItemTeam = m_UIMain.GetSamuraiTeamOrder(index);
			if (orderItem != null) orderItem.UpdateHPMP(false, false);
			if (orderItemTeam != null) orderItemTeam.UpdateHPMP(false, false);
			if (orderItem != null) orderItem.updateChakra();
			if (orderItemTeam != null) orderItemTeam.updateChakra();
		}

		/// <summary>
		/// Model-side counterpart of continueSamurai. It needs m_BattleDemo to be set and returns
		/// early if there is no samurai or model in the slot.
		/// </summary>
		public void continueSamuraiDemo(int index)
		{
			cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
			if (samurai == null) return;

			cMbActorControllerCommonSamurai mbSamurai = m_BattleDemo.Samurai[index];
			if (mbSamurai == null) return;


			mbSamurai.Resurrection();
			mbSamurai.DisplayAdventEffect();
			mbSamurai.OnDemoPlayIdle();

		}

		/// <summary>
		/// For each of the five slots, the data revive runs before the model revive.
		/// </summary>
		public void continueSamuraiAll()
		{
			for (int index=0; index<5; index++)
			{
				this.continueSamurai(index);
				this.continueSamuraiDemo(index);
			}
		}

		/// <summary>
		/// Example: with advantage Player, slots 5–9 become true, so the next turn order contains
		/// only samurai; with Enemy, slots 0–4 are true; with None, every slot is false.
		/// </summary>
		public void resetPerformedFlag()
		{
			for (int i=0; i<10; i++)
			{
				this.m_Performed[i] = false;
				if (i<5)
				{
					if (this.m_Advantage == eAdvantage.Enemy)
					{
						this.m_Performed[i] = true;
					}
				}
				else
				{
					if (this.m_Advantage == eAdvantage.Player)
					{
						this.m_Performed[i] = true;
					}
				}
			}
		}
		/// <summary>
		/// Returns true when the current actor gets another action. Example: ActCycle 1, and the
		/// actor downed a target this action, so ActCycle becomes 2 and ActCycleNum becomes 1; 1
		/// &lt; 2, so the action data is reset with the actor kept and the method returns true. On
		/// the next call with no new down, ActCycleNum becomes 2, which is not &lt; 2, so it
		/// returns false. An actor that is itself down returns false at once, without counting the
		/// action.
		/// </summary>
		public bool checkActCycle()
		{
			bool down = false;
			if (this.ActorSide == eActorSide.Player1)
			{
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(this.ActorIndex);
				if (samurai != null) down = samurai.Down;
			}
			else
			{
				cEnemy enemy = this.Enemy[this.ActorIndex];
				if (enemy != null) down = enemy.Down;
			}
			
			if (down) return false;
			
			if (this.downThisAction())
			{
				this.m_ActCycle += 1;
				this.clearDownThisAction();
			}
			this.m_ActCycleNum += 1;
			
			if (this.m_ActCycleNum < this.m_ActCycle)
			{
				resetActionParam(true);
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Marks m_Performer as done and runs its end-of-turn status updates: slots below 5 are
		/// samurai, the rest are enemies at slot minus 5. Returns true when poison damage was
		/// applied, or debility damage for a samurai, so the caller knows an effect-end timing
		/// occurred.
		/// </summary>
		public bool performedFeedback()
		{
			this.m_Performed[this.m_Performer] = true;
			
			bool timingSkillEffectEnd = false;
			if (this.m_Performer < 5)
			{
				int index = this.m_Performer;
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
				if (samurai != null)
				{
					samurai.UpdateBattleStatus(0);
					samurai.UpdateBattleStatus(eTimingSkillEffectEnd.EndActorTurn, samurai);
					int poisonLevel = samurai.UpdateBattleStatusPoison(0);
					if (poisonLevel > 0)
					{
						timingSkillEffectEnd = true;	// 猛毒,超猛毒がかかっているとイベント終了タイミングが来たとき
						// Poison takes a percentage of current HP with integer division, then
						// randomizes it. Example: 1000 HP at level 10 gives 100 before
						// calcDamageRandom.
						int damage = samurai.HP * poisonLevel / 100;
						damage = cBattleCalcCommon.calcDamageRandom(damage);
						this.calcAndShowPoisonDamageSamurai(damage, index, samurai.Down);
					}
					int debilityLevel = samurai.UpdateBattleStatusDebility(0);
					if (debilityLevel > 0)
					{
						timingSkillEffectEnd = true;
						// Example: 200 MP at debility level 25 drains 50 MP;
						// calcAndShowDebilityDamageSamurai caps the drain at the MP available.
						int damage = samurai.MP * debilityLevel / 100;
						this.calcAndShowDebilityDamageSamurai(damage, index);
						this.BattleDemo.Samurai[index].DisplayWeaknessEffect();
					}
				}
				this.updateBattleStatusAll(eTimingSkillEffectEnd.EndEffectSamuraiTurn, samurai);
			}
			else
			{
				int index = this.m_Performer - 5;
				cEnemy enemy = this.m_Enemy[index];
				if (enemy != null)
				{
					enemy.UpdateBattleStatus(0);
					enemy.UpdateBattleStatus(eTimingSkillEffectEnd.EndActorTurn, enemy);
					int poisonLevel = enemy.UpdateBattleStatusPoison(0);
					if (poisonLevel > 0)
					{
						timingSkillEffectEnd = true;	// 猛毒,超猛毒がかかっているとイベント終了タイミングが来たとき
						int damage = enemy.HP * poisonLevel / 100;
						damage = cBattleCalcCommon.calcDamageRandom(damage);
						this.calcAndShowPoisonDamageEnemy(damage, index, enemy.Down);
					}
					enemy.UpdateBattleStatusDebility(0);
					enemy.UpdateActionTurn();
				}
				this.updateBattleStatusAll(eTimingSkillEffectEnd.EndEffectSamuraiTurn, enemy);
			}
			// Refreshes the performer's status display first; clearAllOneShotBattleStatus then
			// clears one-shot statuses and refreshes the display for every actor.
			this.setDisplayBattleStatus(m_Performer);
			this.clearAllOneShotBattleStatus();

			return timingSkillEffectEnd;
		}
		
		/// <summary>
		/// cCalcPoisonDamage derives both the new HP and the damage actually dealt from the current
		/// HP. The popup shows that actual damage, not the requested value. The slot must hold a
		/// samurai, because it is used without a null check.
		/// </summary>
		public void calcAndShowPoisonDamageSamurai(int damage, int index, bool down)
		{
			cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
			cCalcPoisonDamage calcPoisonDamage = new cCalcPoisonDamage(samurai.HP, damage);
			samurai.HP = calcPoisonDamage.Hp;
			
			GameObject modelCenterNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[index].Object);
			m_UIMain.Damage(modelCenterNode, eDamageType.Normal, calcPoisonDamage.Damage);
		}
		
		/// <summary>
		/// The kunoichi's HP change is left to the battle scene, and the popup shows the damage
		/// value as passed in.
		/// </summary>
		public void calcAndShowPoisonDamageKunoichi(int damage, int index, bool down)
		{
			m_BattleMain.updateUIHPKunoichiMulti(index, damage);

			GameObject modelCenterNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[index].Object);
			m_UIMain.Damage(modelCenterNode, eDamageType.Normal, damage);
		}

		public void calcAndShowPoisonDamageEnemy(int damage, int index, bool down)
		{
			cEnemy enemy = m_Enemy[index];
			cCalcPoisonDamage calcPoisonDamage = new cCalcPoisonDamage(enemy.HP, damage);
			enemy.HP = calcPoisonDamage.Hp;

			GameObject modelCenterNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[index].Object);
			m_UIMain.Damage(modelCenterNode, eDamageType.Normal, calcPoisonDamage.Damage);
			
			cPrefabControllerBattleUIEnemyStatus status = m_UIMain.GetEnemyStatus(index);
			status.SetHP(enemy.HP, enemy.HPMax);
		}

		/// <summary>
		/// Same as calcAndShowPoisonDamageEnemy, except that the HP base comes from hpcalc rather
		/// than enemy.HP; the result is still written to enemy.HP.
		/// </summary>
		public void calcAndShowPoisonDamageEnemyMulti(int damage, int hpcalc, int index, bool down)
		{
			cEnemy enemy = m_Enemy[index];
			cCalcPoisonDamage calcPoisonDamage = new cCalcPoisonDamage(hpcalc, damage);
			enemy.HP = calcPoisonDamage.Hp;
			
			GameObject modelCenterNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Enemy[index].Object);
			m_UIMain.Damage(modelCenterNode, eDamageType.Normal, calcPoisonDamage.Damage);
			
			cPrefabControllerBattleUIEnemyStatus status = m_UIMain.GetEnemyStatus(index);
			status.SetHP(enemy.HP, enemy.HPMax);
		}

		// PVPにおける毒のダメージ表示
		public void showPoisonDamagePvpSamurai(int damage, int index, bool playerSide)
		{
			// Display only: no HP changes here. playerSide false picks the rival's samurai model.
			cMbActorControllerCommonSamurai sam = (playerSide == false) ? m_BattleDemo.RivalSamurai[index] : m_BattleDemo.Samurai[index];
			GameObject modelCenterNode = cUtility.SearchObjectFromName(CenterNodeName, sam.Object);
			m_UIMain.Damage(modelCenterNode, eDamageType.Normal, damage);
		}

		public void calcAndShowDebilityDamageSamurai(int damage, int index)
		{
			cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(index);
			// Caps the drain at current MP so that MP never goes below zero. Example: 30 MP
			// against 50 damage drains 30, leaves 0, and the popup shows 30.
			if (damage > samurai.MP) damage = samurai.MP;
			samurai.MP = samurai.MP - damage;
			
			GameObject modelCenterNode = cUtility.SearchObjectFromName(CenterNodeName, m_BattleDemo.Samurai[index].Object);
			m_UIMain.Damage(modelCenterNode, eDamageType.Normal, damage);
		}
		
		/// <summary>
		/// PVP display only: shows the popup and weakness effect without changing MP.
		/// </summary>
		public void calcAndShowDebilityDamagePvpSamurai(int damage, int index, bool playerSide)
		{
			cMbActorControllerCommonSamurai sam = (playerSide == false) ? m_BattleDemo.RivalSamurai[index] : m_BattleDemo.Samurai[index];
			GameObject modelCenterNode = cUtility.SearchObjectFromName(CenterNodeName, sam.Object);
			m_UIMain.Damage(modelCenterNode, eDamageType.Normal, damage);
			sam.DisplayWeaknessEffect();
		}
		
		/// <summary>
		/// Samurai use display slots 0–4 and enemies use i+5. After the one-shot statuses are
		/// cleared, each actor's down state is recomputed.
		/// </summary>
		public void clearAllOneShotBattleStatus()
		{
			for (int i=0; i<5; i++)
			{
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai != null)
				{
					samurai.clearOneShotBattleStatus();
					this.setDisplayBattleStatus(i);
					samurai.updateDown();
				}
			}
			for (int i=0; i<5; i++)
			{
				cEnemy enemy = m_Enemy[i];
				if (enemy != null)
				{
					enemy.clearOneShotBattleStatus();
					this.setDisplayBattleStatus(i+5);
					enemy.updateDown();
				}
			}
		}
		
		/// <summary>
		/// Advances kunoichi-command statuses on every present samurai and enemy, then refreshes
		/// each one's status display.
		/// </summary>
		public void UpdateBattleStatusKunoichiCommand()
		{
			for (int i=0; i<5; i++)
			{
				cSamurai samurai = m_Player.Deck.getSamuraiOnReserve(i);
				if (samurai != null)
				{
					samurai.UpdateBattleStatusKunoichiCommand(0);
					this.setDisplayBattleStatus(i);
				}
			}
			for (int i=0; i<5; i++)
			{
				cEnemy enemy = m_Enemy[i];
				if (enemy != null)
				{
					enemy.UpdateBattleStatusKunoichiCommand(0);
					this.setDisplayBattleStatus(i+5);
				}
			}
		}


		/// <summary>
		/// Builds the turn order as a selection sort. Each pass picks the fastest actor that is
		/// live, not yet placed and not yet performed, and writes it into the next position. This
		/// expects at least one live actor that has not performed.
		/// </summary>
		public void setActorTurnArray()
		{
			if (m_GuardSetActorTurnArray)
			{
				string str = "m_ActorTurnArray:";
				for (int i=0; i < m_ActorTurnArray.Length; i++)
				{
					str = str + m_ActorTurnArray[i].ToString() + ",";
				}
				str = str + "(canceled)";
				Debug.Log(eTTY.Battle, str);
				return;
			}

			bool[] establish = new bool[10];
			for (int j=0; j<10; j++){
				this.m_ActorTurnArray[j] = -1;
				establish[j] = false;
			}
			this.m_ActorTurn = 0;
			m_UIMain.ResetActorOrder();

			// 素早さでソート
			for (int turn=0; turn<10; turn++)
			{
				int num = 0;
				int fastActorIndex = -1;
				float fastActorAgi = 0;
				// num counts the candidates in this pass. When it is 1 or less, the actor just
				// placed was the last one, so the loop stops. Example: three eligible actors give
				// passes with num 3, 2 and 1, which fill positions 0–2 and leave the rest at -1.
				for (int i=0; i<10; i++)
				{
					if (establish[i]) continue;
					if (this.m_Performed[i]) continue;
					
					if (i<5)
					{
						cSamurai samurai = this.m_Player.Deck.getSamuraiOnReserve(i);
						if (samurai == null) continue;
						if (samurai.IsDead) continue;
						float samuraiAgi = (float)samurai.Agi;
						// Burst sets agility to 9999 before the random factor, so bursting samurai
						// almost always go before normal actors.
						if (samurai.Burst) samuraiAgi = (float)9999.0;
						// A new factor from 0.95 to 1.05 is drawn for each candidate in every
						// pass, so an actor's effective agility changes from pass to pass.
						float random = Random.Range((float)0.95, (float)1.05);
						samuraiAgi *= random;
						if (this.m_QuickActorIndex == i){
							samuraiAgi = float.MaxValue;
						}
						// The comparison is strict, so on a tie the lower slot found first keeps
						// its place.
						if (fastActorIndex == -1 || samuraiAgi > fastActorAgi)
						{
							fastActorIndex = i;
							fastActorAgi = samuraiAgi;
						}
						num += 1;
					}
					else
					{
						int index = i-5;
						cEnemy enemy = this.m_Enemy[index];
						if (enemy == null) continue;
						if (enemy.IsDead) continue;
						float enemyAgi = (float)enemy.Agi;
						float random = Random.Range((float)0.95, (float)1.05);
						enemyAgi *= random;
						if (fastActorIndex == -1 || enemyAgi > fastActorAgi)
						{
							fastActorIndex = i;
							fastActorAgi = enemyAgi;
						}
						num += 1;
					}
				}
				this.m_ActorTurnArray[turn] = fastActorIndex;
				establish[fastActorIndex] = true;
				m_UIMain.SetActorOrder(fastActorIndex, turn, false);
				if (num <= 1)
				{
					break;
				}
			}
			// The UI order cursor is reset only after the full order is set.
			m_UIMain.ResetOrderCursor(getFirstActionSamurai());

			// 結果表示
			string result = "m_ActorTurnArray:";
			for (int i=0; i < m_ActorTurnArray.Length; i++)
			{
				result = result + m_ActorTurnArray[i].ToString() + ",";
			}
			Debug.Log(eTTY.Battle, result);
		}
	}
}
