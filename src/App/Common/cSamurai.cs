/*
 * Models one samurai unit as a battle actor. It pairs shared master data (m_Data) with
 * per-instance progress: level, experience, parts level, luck, equipment-completion stage and
 * flags, weapon, and seven command slots. Instances are built from master data, from a network
 * record through update, from a saved atom, or by copying, and convertToAtom writes the atom form
 * back. Every combat stat is computed on demand: it gathers base, additive, equipment, weapon,
 * type, kunoichi, trap and down factors and funnels them through FixedParam, which evaluates a
 * configurable expression string. Level, luck, HP and MP are stored XOR-ed with the static
 * XorMask, so they must be written through their properties or copied raw between instances.
 */
using UnityEngine;
using System.Collections;
using Samurai.Network;
using System;
using System.Collections.Generic;
using Samurai.App.Battle;

namespace Samurai.App.Common {
    /// <summary>
    /// Battle-state fields used here but not declared in this class, such as m_HP, m_Down, m_Stun,
    /// m_Burst, m_AlreadyBurst, m_Getaway and m_Constants, come from cBattleActor, along with the
    /// battle-status checks; this class adds the samurai-specific stat math on top of them.
    /// </summary>
    public class cSamurai : cBattleActor {
		//---------------------------------------.
		public const int				SamuraiSkillOpen = 11;
		public const int				LeaderSkillOpen = 4;
		/// <summary>
		/// Lower bounds and reset values used by the Level and SamuraiLuck clamps and by the
		/// master-data constructor.
		/// </summary>
		private const int				LevelStart = 1;
		private const int				SamuraiPartsLevelStart = 0;
		private const int				SamuraiLuckStart = 0;
		private const int				TeamStart = 0;
		/// <summary>
		/// Command-slot indices into m_Command. Special5 is the slot gated by
		/// m_SpecialCommandEnable, and SpecialSkillIdx is also the skill index gated the same way
		/// in getSamuraiSkill; COMMAND_MAX matches the seven-entry command arrays.
		/// </summary>
		public const int				Special4 = 4;
		public const int				Special5 = 5;
		public const int				SpecialSkillIdx = 2;
		public const int				Guard = 0;
		public const int				NormalAttack = 1;
		public const int				COMMAND_MAX = 7;
		
		// command slots (index of m_Command)
		public enum eCommandSlot {
			Guard = cSamurai.Guard,
			NormalAttack = cSamurai.NormalAttack,
			Typical = cSamurai.SpecialSkillIdx,
			SpecialAttack1 = cSamurai.Special4,
			SpecialAttack2 = cSamurai.Special5,
		}
		
		//---------------------------------------.
		public static int				XorMask;
		/// <summary>
		/// Floor applied by the HP setter. The XorMask above is applied by Xor, which undoes
		/// itself, so one call both encodes a value for storage and decodes it on read; because the
		/// key is static and shared, raw stored values stay valid when copied from one instance to
		/// another.
		/// </summary>
		public static int				HPMin;
		
		#region ■ license
		//---------------------------------------.
		public static readonly uint		MatrialSirialBase = 10000000;
		
		//---------------------------------------.
		private int						Xor( int count ){ return count ^ XorMask; }
		#endregion
		
		#region ■ static param
		//---------------------------------------.
		public static int DeckCostMax {
			// These static limits go through the parameter manager on every access rather than
			// caching, so they always reflect the currently loaded constant and exp tables.
			get { return ConstData.DeckCostMax; }
		}
		
		//---------------------------------------.
		public static int LevelMax {
			get { return cSamurai.ExpTable.SamuraiLevelMax; }
		}
		
		/// <summary>
		/// Level cap for this individual, looked up from rarity and current parts level, so raising
		/// SamuraiPartsLevel can raise it; the Level setter only clamps to the global LevelMax,
		/// while addExp and isLevelMax use this per-instance cap.
		/// </summary>
		public int PrivateLevelMax {
			get {
				return cSamurai.ExpTable.getSamuraiLevelLimit( Rare , SamuraiPartsLevel );
			}
		}

		/// <summary>
		/// Same lookup with the parts level fixed at 0, giving the cap this rarity has before any
		/// parts growth.
		/// </summary>
		public int PrivateRearLevelMax {
			get {
				return cSamurai.ExpTable.getSamuraiLevelLimit( Rare , 0 );
			}
		}

		public static int ExpMax {
			get { return cSamurai.ExpTable.SamuraiExpMax; }
		}
		
		//---------------------------------------.
		public static int SamuraiLuckMax {
			get { return ConstData.SamuraiLuckMax; }
		}
		
		public static int ParamMax {
			get { return ConstData.SamuraiParamMax; }
		}
		
		public static int SamuraiPartsLevelMax {
			get { return cSamurai.ExpTable.SamuraiPartsLevelMax; }
		}

		/// <summary>
		/// Parts-level cap for this rarity, used by isSamuraiPartsLevelMax and
		/// addSamuraiPartsCount; the SamuraiPartsLevel setter only clamps to the global
		/// SamuraiPartsLevelMax.
		/// </summary>
		public int PrivateSamuraiPartsLevelMax {
			get { return cSamurai.ExpTable.getSamuraiPartsLevelLimit( Rare ); }
		}

		
		public static int SamuraiPartsMax {
			get { return cSamurai.ExpTable.SamuraiPartsCountMax; }
		}
		
		/// <summary>
		/// Per-instance parts-count figures come from the exp table, which is handed this whole
		/// instance; PrivateSamuraiPartsMax is the cap the SamuraiPartsCount setter enforces.
		/// </summary>
		public int PrivateSamuraiPartsMax {
			get { return cSamurai.ExpTable.getPrivateSamuraiPartsCountMax( this ); }
		}

		public int SamuraiPartsCurrentMax {
			get { return cSamurai.ExpTable.getSamuraiPartsCountCurrentMax( this ); }
		}
		
		public int SamuraiPartsCurrentCount {
			get { return cSamurai.ExpTable.getSamuraiPartsCountCurrent( this ); }
		}
		#endregion
		
		#region ■ temporary
		private cSamuraiTemporary		m_Temporary = null;
		
		public cSamuraiTemporary		Temporary {
			// Created on first access and bound to this instance; the copy constructor does not
			// carry it over, so a copy builds its own on first use.
			get { if ( m_Temporary == null ) { m_Temporary = new cSamuraiTemporary( this ); } return m_Temporary; }
		}
		#endregion
		
		#region ■ 更新系
		private cSamuraiAdditiveParam	m_AdditiveParam = null;
		
		//---------------------------------------.
		public cSamuraiAdditiveParam	Additive {
			// Built lazily from master data when nothing has been assigned; the setter lets
			// createEvolution install a copy, and the copy constructor assigns its own copy
			// directly, so two instances do not share one additive object.
			get { if ( m_AdditiveParam == null ) { m_AdditiveParam = new cSamuraiAdditiveParam( m_Data ); } return m_AdditiveParam; }
			set { m_AdditiveParam = value; }
		}
		#endregion

		#region ■ dat
		public eSamurai					UniqueId { get { return m_Data.UniqueId; } }		
		public eSamurai					UniqueImageId { get { return m_Data.UniqueImageId; } }		
		#endregion
		
		//---------------------------------------.
		public cSamurai( cSamurai data , bool withoutWeapon = false ) {
			// Copies stored fields raw, so m_Level and m_SamuraiLuck stay XOR-ed; this is valid
			// because the mask is static and identical for both instances.
			m_Serial				= data.m_Serial;
			m_Count					= data.Count;
			
			// Master data is shared by reference, so state held on it, such as the IsNew flag and
			// the atlases, is common to the original and the copy.
			m_Data					= data.m_Data;
			m_SamuraiType			= data.m_SamuraiType;
			m_Level					= data.m_Level;
			m_Exp					= data.m_Exp;
			m_SamuraiPartsLevel		= data.m_SamuraiPartsLevel;
			m_SamuraiPartsCount		= data.m_SamuraiPartsCount;

			m_Friend				= data.m_Friend;
			m_Guest					= data.m_Guest;
			// The additive bonuses get their own copy so that later growth on either instance does
			// not leak into the other.
			m_AdditiveParam			= new cSamuraiAdditiveParam( data.Additive );
			
			// The weapon reference is assigned directly instead of through setWeapon, so the
			// weapon's equipped-samurai link stays on the source; with withoutWeapon the copy has
			// no weapon and its stats get no weapon contribution.
			if (withoutWeapon == false){
				m_Weapon				= data.m_Weapon;
			}
			
			m_Team					= data.m_Team;
			m_DeckRefer				= data.m_DeckRefer;

			// Each command is cloned so per-instance level, exp and usage counters stay
			// independent; this loop assumes the source has all seven slots filled.
			for ( int i = 0; i < 7; ++i ) {
				m_Command[ i ]		= new cSamuraiCommand( data.m_Command[ i ] );
			}
				
			m_EquipCompCount		= data.m_EquipCompCount;
				
			for (int i = 0; i < 6; ++i) {
				m_EquipItems[i]		= data.m_EquipItems[ i ];
			}
			
			// The precomputed equipment bonus is copied rather than recalculated, so it matches
			// the source even though calcEquipItemParam is not run here.
			m_EquipItemParam		= new cSamuraiParam( data.m_EquipItemParam );
			m_SamuraiLuck			= data.m_SamuraiLuck;

			// Resets battle state: HP to the new maximum, all statuses including passive ones, and
			// command usage counters, so a copy never carries over damage or buffs from the
			// source.
			initializeStatus( false );
			
			m_SpecialCommandEnable	= data.m_SpecialCommandEnable;
			m_CustomCommand			= data.m_CustomCommand;

			initializeHP();
		}
		
		//---------------------------------------.
		public cSamurai( cSamuraiData data , uint serial = 0 ) {
			// A serial of 0 marks an instance that is not tied to a stored record; updateQuestOpen
			// returns early for such instances, and createEvolution builds its result this way.
			m_Serial				= serial;
			m_Count					= 1;
			
			m_Data					= data;
			
			// Commands must exist before initializeParamRarityUp, whose usage reset calls into
			// every slot, and before getSpecialCommand, which reads the Special5 slot.
			for ( int i = 0; i < 7; ++i ) {
				m_Command[ i ] = new cSamuraiCommand( m_Data.getCommandAction( i ) );
			}
			
			// Written through the property so the value is stored XOR-ed and clamped.
			Level					= 1;
			m_Team					= cSamurai.TeamStart;
			m_SamuraiPartsLevel		= cSamurai.SamuraiPartsLevelStart;
			m_SamuraiPartsCount		= 0;
			// Equipment stage and flags are zeroed here because initializeParamRarityUp calls
			// calcEquipItemParam, which reads both.
			m_EquipCompCount		= 0;
			Array.Clear( m_EquipItems, 0, m_EquipItems.Length );
			SamuraiLuck				= cSamurai.SamuraiLuckStart;
			
			initializeParamRarityUp();
			initializeParam( false );
			
			// The special slot is unlocked only when master data names a quest, the Special5 slot
			// holds an action, and that quest reports cleared.
			m_SpecialCommandEnable	= getSpecialCommand();
			m_CustomCommand			= eCommandAction.None;
		}
		
		//---------------------------------------.
		public cSamurai( Samurai.Network.cSamuraiParam param , bool friend = false , bool pvp = false ) {
			m_Serial				= param.Serial;
			m_Friend				= friend;
			m_Pvp					= pvp;
			
			// Master data is resolved from the record's numeric ID; m_Count keeps its field
			// initializer of 1.
			m_Data					= cGameManager.GetInstance().ParamManager.getSamuraiData( ( eSamurai )param.ID );
			
			// Commands are built before update, which writes their level and exp from the record.
			for ( int i = 0; i < 7; ++i ) {
				m_Command[ i ] = new cSamuraiCommand( m_Data.getCommandAction( i ) );
			}
			
			// update checks serial and ID against this instance; both were just taken from param,
			// so the check passes and the whole record is applied.
			update( param );
		}

		//---------------------------------------.
		public cSamurai( cSamuraiAtom atom )
		{
			m_Serial = atom.m_Serial;
			m_Friend = atom.m_Friend;
			m_Guest = atom.m_Guest;

			m_Data = cGameManager.GetInstance().ParamManager.getSamuraiData( atom.m_ID );
			
			for ( int i = 0; i < 7; ++i ) {
				m_Command[ i ] = new cSamuraiCommand( m_Data.getCommandAction( i ) );
			}

			// Friend units never resolve a weapon from the local player's inventory, and a zero
			// serial means no weapon; either way setWeapon(null) still detaches any previous
			// weapon.
			if ( atom.m_WeaponSerial != 0 && !m_Friend) {
				cWeapon weapon = cGameManager.GetInstance().ParamManager.Player.findWeapon( atom.m_WeaponSerial );
				setWeapon( weapon );
			} else {
				setWeapon( null );
			};

			this.m_SamuraiType = atom.m_SamuraiType;
			// Level and luck go through their properties, so the atom is expected to hold plain
			// values, which is what convertToAtom writes.
			this.Level = atom.m_Level;
			this.m_Exp = atom.m_Exp;
			this.m_SamuraiPartsLevel = atom.m_SamuraiPartsLevel;
			this.m_SamuraiPartsCount = atom.m_SamuraiPartsCount;
	
			this.m_Team = atom.m_Team;
			this.SamuraiLuck = atom.m_SamuraiLuck;
	
			this.m_EquipCompCount = atom.m_EquipCompCount;
	
			// Per-slot command level and exp are restored after the commands have been rebuilt
			// from master data.
			for (int idx = 0; idx < 7; ++idx ) {
				this.m_Command[idx].Level = atom.m_CommandLevel[idx];
				this.m_Command[idx].Exp = atom.m_CommandExp[idx];
			}
	
			for (int i = 0; i < 6; ++i) {
				this.m_EquipItems[i] =atom.m_EquipItems[i];
			}
			// Equipment bonuses are recomputed once the stage and flags are restored, before HP is
			// filled, because HPMax includes them.
			calcEquipItemParam();

	        initializeStatus( false );
	        this.HP = HPMax; // 全快
			m_SpecialCommandEnable	= atom.m_SpecialCommandEnable;
			m_CustomCommand			= atom.m_CustomCommand;

		}
		
		#region ■ 変数定義
		//---------------------------------------.
		private int						m_Count = 1;
		private uint					m_Serial;
		private cSamuraiData			m_Data;
		private eSamuraiType			m_SamuraiType;
		
		/// <summary>
		/// Held XOR-ed; read and write it through Level. m_MP below is stored the same way and
		/// accessed through MP.
		/// </summary>
		private int						m_Level;
		private int						m_Exp;
		private int						m_MP;
		
		//---------------------------------------.
		private eTraining				m_Training;
		private cTime					m_TrainingTime;
		
		/// <summary>
		/// Parts level and parts count are stored plain, unlike level and luck.
		/// </summary>
		private int						m_SamuraiPartsLevel;
		private int						m_SamuraiPartsCount;
		
		/// <summary>
		/// Pending interrupt action; clearStatus and Resurrection reset it to null.
		/// </summary>
		cCommandActionData				m_Interrupt;
		
		//---------------------------------------.
		private byte					m_EquipCompCount;
		/// <summary>
		/// One flag per item slot of the current equipment-completion stage only; earlier stages
		/// count as fully equipped, and setEquipComp clears all six flags when the stage advances.
		/// </summary>
		private bool[]					m_EquipItems = new bool[ 6 ];
		
		//---------------------------------------.
		private cSamuraiCommand[]		m_Command = new cSamuraiCommand[ 7 ];
		
		//---------------------------------------.
		private cSamuraiParam			m_EquipItemParam = new cSamuraiParam();
		
		//---------------------------------------.
		private int						m_SamuraiLuck;
		
		//---------------------------------------.
		private cTrapStatus				m_Trap;
		
		#region ■ 待機画面等で表示するお気に入りの侍を管理するための変数
		private bool					m_Friend = false;
		private bool					m_Guest = false;	// ゲスト
		private bool					m_Appeal;
		private bool					m_Pvp;
		private cWeapon					m_Weapon;
		/// <summary>
		/// Favorite value; Favo treats any non-zero value as favorite, and Removable refuses
		/// removal while it is set.
		/// </summary>
		private int						m_Team;
		private int						m_DeckRefer = 0;	// 0ならデッキに設定されていない。1以上であればセットされている
		
		//---------------------------------------.
		private bool					m_SpecialCommandEnable = false;
		/// <summary>
		/// None means the master data's default custom command is used by
		/// getCommandActionMultiCustom.
		/// </summary>
		private eCommandAction			m_CustomCommand = eCommandAction.None;
		#endregion
		
		/// <summary>
		/// When set, kunoichi boosts apply to stats even while the kunoichi is not in a quest.
		/// </summary>
		private bool m_ForceInQuestParam = false;

		/// <summary>
		/// Source of per-stat boosts in permil; it only counts when kunoichiGradeValid holds.
		/// </summary>
		private cKunoichi				m_kunoichi;

		#endregion
		
		#region ■ public変数
		//---------------------------------------.
		public uint						Serial {
			get { return m_Serial; }
		}

		public int Count {
			get { return m_Count; }
			set { m_Count = value; }
		}
		
		/// <summary>
		/// Any feed type other than None marks a material unit; setMax returns without changes for
		/// these.
		/// </summary>
		public bool HasMatrial {
			get { return Data.FeedType != eFeedType.None; }
		}
		
		/// <summary>
		/// True only for the five level-up feed types, a subset of HasMatrial.
		/// </summary>
		public bool HasLevelupMatrial {
			get { 
				return Data.FeedType == eFeedType.LevelupType1 
					|| Data.FeedType == eFeedType.LevelupType2 
					|| Data.FeedType == eFeedType.LevelupType3 
					|| Data.FeedType == eFeedType.LevelupType4 
					|| Data.FeedType == eFeedType.LevelupType5 ;
			}
		}

		public eSamurai					ID {
			get { return m_Data.ID; }
		}
		
		public string					Name {
			get { return m_Data.Name; }
		}
		
		public string					Nickname {
			get { return m_Data.Nickname; }
		}
		
		public eRare					Rare {
			get { return m_Data.Rare; }
		}
		
		public eSex						Sex {
			get { return m_Data.Sex; }
		}
		
		public int						DeckCost {
			// Clamps the master cost to DeckCostMax; for example, a data cost of 25 with a maximum
			// of 20 gives 20.
			get { return m_Data.DeckCost >= cSamurai.DeckCostMax ? cSamurai.DeckCostMax : m_Data.DeckCost; }
		}
		
		public eSamuraiType				SamuraiType {
			get { return m_SamuraiType; }
		}
		
		public eElement					Element {
			get { return m_Data.Element; }
		}
		
		public eWeaponType				WeaponType {
			get { return m_Data.WeaponType; }
		}
		
		public float					Scale {
			get { return m_Data.Scale; }
		}
		
		public float					Uki {
			get { return m_Data.Uki; }
		}
		
		public eSamuraiParts			SamuraiParts {
			get { return m_Data.SamuraiParts; }
		}
		
		//---------------------------------------.
		public bool						ForceInQuestParam {
			// Read by kunoichiGradeValid to force kunoichi boosts on outside a quest.
			get { return m_ForceInQuestParam; }
			set { m_ForceInQuestParam = value; }
		}
		
		public eDispSamuraiType			DispSamuraiType {
			get { return m_Data.DispSamuraiType; }
		}
		#endregion
		
		#region ■ public変数、固定値
		//---------------------------------------.
		private bool					weaponValid {
			// Weapon stats count only when the weapon, its data and its drill-set data are all
			// present; otherwise each stat getter passes 0 as the weapon contribution.
			get { return !( m_Weapon == null || m_Weapon.Data == null || m_Weapon.DrillSetData == null ); }
		}

		private bool					kunoichiGradeValid {
			get {
				// Kunoichi boosts apply only when a kunoichi is set and it is either in a quest or
				// ForceInQuestParam is on.
				return ( ( m_kunoichi != null ) && ( ( m_kunoichi.InQuest == true ) || ( m_ForceInQuestParam == true ) ) ) ? true : false;
			}
		}
		
		//---------------------------------------.
		private float					permilToMag( int permil ) {
			// Turns a permil boost into a multiplier: 150 gives 1.15, -200 gives 0.8, and 0 gives
			// 1.
			return 1f + permil / 1000f;
		}
		
		//---------------------------------------.
		public int						HPMax {
			get {
				try {
					// HP and MP pass eBattleParameter.None and no trap or down factor, so
					// FixedParam falls into its default branch with the generic growth tables and
					// uses the buff rate for None.
					float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magHP;
					float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.HPBoost ) : 1f;
					
					int storage		= weaponValid ? m_Weapon.HP : 0;
					int param		= m_Data.HPMax;
					int additive	= Additive.aHP;
					
					int result		= FixedParam
						( eBattleParameter.None , param , additive , m_EquipItemParam.HP , storage , magT , magK );
					
					return result;
				} catch ( Exception e ) {
					// Logs the exception to the Unity console and then rethrows it to the caller.
					Debug.LogException( e );
					throw e;
				}
			}
		}
		
		//---------------------------------------.
		public int						MPMax {
			get {
				try {
					float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magMP;
					float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.MPBoost ) : 1f;
					int storage		= weaponValid ? m_Weapon.MP : 0;
					int param		= m_Data.MPMax;
					int additive	= Additive.aMP;
					int result		= FixedParam
						( eBattleParameter.None , param , additive , m_EquipItemParam.MP , storage , magT , magK );
					return result;
				} catch ( Exception e ) {
					Debug.LogException( e );
					throw e;
				}
			}
		}
		
		//---------------------------------------.
		public int						Atk {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magAtk;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.AtkBoost ) : 1f;
				// A trap multiplies the stat through its matching field; without a trap the factor
				// is 1.
				float magR		= ( m_Trap != null ) ? m_Trap.Atk : 1f;

				int storage		= weaponValid ? m_Weapon.Atk : 0;
				int param		= m_Data.Atk;
				int additive	= Additive.aAtk;
				int result		= FixedParam( eBattleParameter.Atk , param , additive , m_EquipItemParam.Atk , storage , magT , magK , magR );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						Def {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magDef;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.DefBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.Def : 1f;

				int storage		= weaponValid ? m_Weapon.Def : 0;
				int param		= m_Data.Def;
				int additive	= Additive.aDef;
				int result		= FixedParam( eBattleParameter.Def , param , additive , m_EquipItemParam.Def , storage , magT , magK , magR );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						MAtk {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magMAtk;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.MAtkBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.MAtk : 1f;

				int storage		= weaponValid ? m_Weapon.MAtk : 0;
				int param		= m_Data.MAtk;
				int additive	= Additive.aMAtk;
				int result		= FixedParam( eBattleParameter.MAtk , param , additive , m_EquipItemParam.MAtk , storage , magT , magK , magR );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						MDef {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magMDef;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.MDefBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.MDef : 1f;

				int storage		= weaponValid ? m_Weapon.MDef : 0;
				int param		= m_Data.MDef;
				int additive	= Additive.aMDef;
				int result		= FixedParam( eBattleParameter.MDef , param , additive , m_EquipItemParam.MDef , storage , magT , magK , magR );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						Agi {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magAgi;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.AgiBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.Agi : 1f;

				int storage		= weaponValid ? m_Weapon.Agi : 0;
				int param		= m_Data.Agi;
				int additive	= Additive.aAgi;
				int result		= FixedParam( eBattleParameter.Agi , param , additive , m_EquipItemParam.Agi , storage , magT , magK , magR );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						Luck {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magLuck;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.LuckBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.Luck : 1f;
				// Luck, Sp_Def and Sp_MDef are the only stats that take a down-rate while Down is
				// set; the rate comes from the battle constants.
				float down		= Down ? cGameManager.GetInstance().ParamManager.BattleConstantsData.DownLuckRate : 1f;

				int storage		= weaponValid ? m_Weapon.Luck : 0;
				int param		= m_Data.Luck;
				int additive	= Additive.aLuck;
				int result		= FixedParam( eBattleParameter.Luck , param , additive , m_EquipItemParam.Luck , storage , magT , magK , magR , down );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						Faith {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magFaith;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.FaithBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.Faith : 1f;

				int storage		= weaponValid ? m_Weapon.Faith : 0;
				int param		= m_Data.Faith;
				int additive	= Additive.aFaith;
				int result		= FixedParam( eBattleParameter.Faith , param , additive , m_EquipItemParam.Faith , storage , magT , magK , magR );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						Care {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magCare;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.HealBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.Care : 1f;

				int storage		= weaponValid ? m_Weapon.Care : 0;
				int param		= m_Data.Care;
				int additive	= Additive.aCare;
				int result		= FixedParam( eBattleParameter.Care , param , additive , m_EquipItemParam.Care , storage , magT , magK , magR );
				return result;
			}
		}

		//---------------------------------------.
		public int						Sp_Atk {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magSp_Atk;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.AtkCrtBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.Sp_Atk : 1f;

				int storage		= weaponValid ? m_Weapon.Sp_Atk : 0;
				int param		= m_Data.Sp_Atk;
				// The special stats take no additive bonus; their base, equipment and weapon
				// values still apply.
				int additive	= 0;
				int result		= FixedParam( eBattleParameter.Sp_Atk , param , additive , m_EquipItemParam.Sp_Atk , storage , magT , magK , magR );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						Sp_Def {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magSp_Def;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.DefCrtBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.Sp_Def : 1f;
				float down		= Down ? cGameManager.GetInstance().ParamManager.BattleConstantsData.DownSpDefRate : 1f;
				
				int storage		= weaponValid ? m_Weapon.Sp_Def : 0;
				int param		= m_Data.Sp_Def;
				int additive	= 0;
				int result		= FixedParam( eBattleParameter.Sp_Def , param , additive , m_EquipItemParam.Sp_Def , storage , magT , magK , magR , down );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						Sp_MAtk {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magSp_MAtk;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.MAtkCrtBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.Sp_MAtk : 1f;

				int storage		= weaponValid ? m_Weapon.Sp_MAtk : 0;
				int param		= m_Data.Sp_MAtk;
				int additive	= 0;
				int result		= FixedParam( eBattleParameter.Sp_MAtk , param , additive , m_EquipItemParam.Sp_MAtk , storage , magT , magK , magR );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						Sp_MDef {
			get {
				float magT		= TypeMagTable.getMagParam( m_SamuraiType ).magSp_MDef;
				float magK		= kunoichiGradeValid ? permilToMag( m_kunoichi.MDefCrtBoost ) : 1f;
				float magR		= ( m_Trap != null ) ? m_Trap.Sp_MDef : 1f;
				float down		= Down ? cGameManager.GetInstance().ParamManager.BattleConstantsData.DownSpMDefRate : 1f;
				
				int storage		= weaponValid ? m_Weapon.Sp_MDef : 0;
				int param		= m_Data.Sp_MDef;
				int additive	= 0;
				int result		= FixedParam( eBattleParameter.Sp_MDef , param , additive , m_EquipItemParam.Sp_MDef , storage , magT , magK , magR , down );
				return result;
			}
		}
		
		//---------------------------------------.
		public int						Sp_Atk_Disp {
			// Display values are the stored special stat divided by 10 with integer division, so
			// 157 shows as 15.
			get { return Sp_Atk / 10; }
		}
		
		//---------------------------------------.
		public int						Sp_Def_Disp {
			get { return Sp_Def / 10; }
		}
		
		//---------------------------------------.
		public int						Sp_MAtk_Disp {
			get { return Sp_MAtk / 10; }
		}
		
		//---------------------------------------.
		public int						Sp_MDef_Disp {
			get { return Sp_MDef / 10; }
		}
		#endregion
		
		#region ■ public変数、カスタマイズ
		//---------------------------------------.
		public int						HP {
			// Decodes the stored XOR-ed value; m_HP must never be written without Xor.
			get { return Xor( m_HP ); }
			set {
				try {
					// Clamps to the range HPMin to HPMax before encoding. HPMax is recomputed from
					// live stats on each write, so a lowered maximum caps the next write but does
					// not change the stored HP by itself.
					int max = HPMax;
					
					if ( value > max ) value = max;
					else if ( value < cSamurai.HPMin ) value = cSamurai.HPMin;
					
					m_HP = Xor( value );
				} catch ( Exception e ) {
					Debug.LogException( e );
					throw e;
				}
			}
		}

		//---------------------------------------.
		public int						MP {
			get { return Xor( m_MP ); }
			set {
				try {
					// Clamps to the range 0 to MPMax before encoding, with the maximum recomputed
					// on every write.
					int max = MPMax;

					if ( value > max ) value = max;
					else if ( value < 0 ) value = 0;

					m_MP = Xor( value );
				} catch ( Exception e ) {
					Debug.LogException( e );
					throw e;
				}
			}
		}
		#endregion
		
		#region ■ public変数、インクリメント
		//---------------------------------------.
		public int						Level {
			get { return Xor( m_Level ); }
			set {
				// Clamps to the global range 1 to LevelMax; the per-instance PrivateLevelMax is
				// enforced by addExp, not here.
				if ( value > LevelMax ) value = LevelMax;
				else if ( value < cSamurai.LevelStart ) value = cSamurai.LevelStart;

				m_Level = Xor( value );
			}
		}
		
		//---------------------------------------.
		public int						Exp {
			get { return m_Exp; }
			set {
				// Clamps to the range 0 to ExpMax; the constructors and update write m_Exp
				// directly and skip this clamp.
				m_Exp = value;
				
				if ( m_Exp < 0 ) m_Exp = 0;
				else if ( m_Exp > cSamurai.ExpMax ) m_Exp = cSamurai.ExpMax;
			}
		}
		
		//---------------------------------------.
		public int						SamuraiPartsLevel {
			get { return m_SamuraiPartsLevel; }
			// Only the upper bound is enforced, against the global SamuraiPartsLevelMax.
			set { m_SamuraiPartsLevel = ( value >= SamuraiPartsLevelMax ) ? SamuraiPartsLevelMax : value; }
		}
		
		//---------------------------------------.
		public int						SamuraiPartsCount {
			get { return m_SamuraiPartsCount; }
			set { 
				// Caps at the per-instance parts maximum; only the upper bound is enforced.
				int max = PrivateSamuraiPartsMax;
				m_SamuraiPartsCount = ( value >= max ) ? max : value; 
			}
		}
		#endregion
		
		#region ■ public関数、for command
		//---------------------------------------.
		public cSamuraiCommand[]		Command {
			get { return m_Command; }
		}
		
		//---------------------------------------.
		public cSamuraiCommand			getCommand( int index ) {
			// Returns null whenever the slot's action is None, which includes the Special5 slot
			// while the special command is locked.
			if ( getCommandAction( index ) == eCommandAction.None ) return null;
			return m_Command[ index ];
		}
		
		//---------------------------------------.
		public cSamuraiCommand			getCommand( eCommandAction id ) {
			
			// getCommandActionIndex searches with force, so a locked Special5 action is still
			// found, but getCommand then hides it by returning null.
			int index = getCommandActionIndex( id );

			return getCommand( index );
		}
		#endregion
		
		#region ■ public関数、for luck
		//---------------------------------------.
		public int						SamuraiLuck {
			// Decodes the XOR-ed luck; the setter clamps to the range 0 to SamuraiLuckMax before
			// encoding.
			get { return Xor( m_SamuraiLuck ); }
			set {
				if ( value > SamuraiLuckMax ) value = SamuraiLuckMax;
				else if ( value < SamuraiLuckStart ) value = SamuraiLuckStart;

				m_SamuraiLuck = Xor( value );
			}
		}
		#endregion
		
		#region ■ public関数、for samurai parts as equipment item
		//---------------------------------------.
		public cSamuraiParam			EquipItemParam {
			get { return m_EquipItemParam; }
		}
		#endregion
		
		#region ■ for command action
		public cCommandActionData		Interrupt { get { return m_Interrupt; } set { m_Interrupt = value; } }
		//---------------------------------------.
		public eCommandAction			getCommandAction( int index , bool force = false ) {
			// Only slot Special5 is gated: it reports None until the special command is enabled,
			// unless force is set. Every other slot returns the master data's action unchanged.
			bool invalid = ( !checkSpecialCommand() );
			
			if ( force ) invalid = false;
			
			if ( index == cSamurai.Special5 ) {
				if ( invalid ) {
					return eCommandAction.None;
				}
			}
			
			return m_Data.getCommandAction( index );
		}
		
		//---------------------------------------.
		public int						getCommandActionIndex( eCommandAction id ) {
			// Returns the first slot whose action matches, searching with force so locked slots
			// are included; -1 when no slot matches.
			for ( int i = 0; i < 7; ++i ) {

				if ( id == getCommandAction( i , true ) ) {
					return i;
				}
			}
			
			return -1;
		}
		#endregion
		
		#region ■ for multi action
		//---------------------------------------.
		public eCommandAction			getCommandActionMulti( bool force = false ) {
			return getCommandAction( getCommandActionMultiIndex() , force );
		}
		
		//---------------------------------------.
		public int						getCommandActionMultiIndex() {
			// Rarities Level2 through Level8 use slot 2 for multi actions, while Level1 and any
			// other rarity give -1.
			switch ( m_Data.Rare ) {
			//---------------------------------------.
			case eRare.Level1: break;
			case eRare.Level2: case eRare.Level3: case eRare.Level4: case eRare.Level5: case eRare.Level6:
			case eRare.Level7: case eRare.Level8: return 2;
			}
			
			return -1;
		}
		
		//---------------------------------------.
		public eCommandAction			getCommandActionMultiCustom( bool force = false ) {
			// The stored custom command wins; None falls back to the master data's default.
			if ( m_CustomCommand == eCommandAction.None ) {
				return m_Data.getCommandActionCustomDefault();
			}
			return m_CustomCommand;
		}
		
		//---------------------------------------.
		public int						getCommandActionMultiCustomIndex() {
			// The index is resolved by the master data, not by the force-aware
			// getCommandActionIndex.
			return m_Data.getCommandActionIndex( getCommandActionMultiCustom() );
		}
		
		//---------------------------------------.
		public void						setCommandActionCustom( eCommandAction id ) {
			m_CustomCommand = id;
		}
		#endregion
		
		#region ■ for skill
		//---------------------------------------.
		public eSamuraiSkill			getSamuraiSkill( int index , bool force = false ) {
			//---------------------------------------.
			if ( index == 1 && m_EquipCompCount < cSamurai.SamuraiSkillOpen && ( !force ) ) {
				return eSamuraiSkill.None;
			}
			
			//---------------------------------------.
			if ( ( index == cSamurai.SpecialSkillIdx ) && ( !checkSpecialCommand() ) && ( !force ) ) {
				return eSamuraiSkill.None;
			}
			
			return m_Data.getSamuraiSkill( index );
		}
		
		//---------------------------------------.
		public eLeaderSkill				getLeaderSkill() {
			//---------------------------------------.
			if ( m_EquipCompCount < cSamurai.LeaderSkillOpen ) {
				// Below stage LeaderSkillOpen the first leader skill applies; from that stage on,
				// the second one applies.
				return m_Data.getLeaderSkill( 0 );
			}
			
			return m_Data.getLeaderSkill( 1 );
		}
		#endregion
		
		#region ■ for weapon effect
		//---------------------------------------.
		public eElement					WeaponElement {
			// These read m_Weapon directly, so unlike the stat getters they do not require
			// weaponValid.
			get { return ( m_Weapon == null ) ? eElement.None : m_Weapon.Element; }
		}
		
		//---------------------------------------.
		public eWeaponEffect			WeaponEffect {
			get { return ( m_Weapon == null ) ? eWeaponEffect.None : m_Weapon.Effect; }
		}
		
		//---------------------------------------.
		public eWeaponEffect			getWeaponEffect() {
			return ( m_Weapon == null ) ? eWeaponEffect.None : m_Weapon.getEffect();
		}
		#endregion
		
		#region ■ 初期化系
		//---------------------------------------.
		public void						initializeHP() {
			// Fills HP to the current maximum; call it again after anything that changes HPMax if
			// a full bar is wanted.
			HP = HPMax;
		}
		
		//---------------------------------------.
		public void						initializeParamRarityUp() {
			// Resets level to 1 and exp to 0, recomputes equipment bonuses, refills HP and resets
			// command usage; parts level, luck, equipment stage and command levels are kept.
			Level = 1;
			m_Exp = 0;

			//---------------------------------------.
			calcEquipItemParam();
			
			initializeHP();
			initializeSamuraiCommandUsage();
		}
		
		//---------------------------------------.
		public void						initializeParam( bool keepPassiveStatus = false ) {
			initializeStatus( keepPassiveStatus );
		}
		
		//---------------------------------------.
		public void						initializeStatus( bool keepPassiveStatus = false ) {
			// HP is filled first and statuses are cleared after, so the refill uses whatever buffs
			// are active at call time.
			initializeHP();
			
			clearStatus( keepPassiveStatus );
			
			initializeSamuraiCommandUsage();
		}
		
		//---------------------------------------.
		public void						clearStatus( bool keepPassiveStatus = false ) {
			// Clears down, stun and both burst flags and the pending interrupt before the shared
			// battle-status reset.
			m_Down = false;
			m_Stun = false;

			m_Burst = false;
			m_AlreadyBurst = false;

			m_Interrupt = null;
			
			// The flag is inverted before it is passed on, so passive statuses are cleared unless
			// the caller asks to keep them.
			bool passive = !keepPassiveStatus;
			ClearBattleStatus( true , passive );
		}
		#endregion
		
		#region ■ 継続戦闘時の初期化
		//---------------------------------------.
		public void						addContinueMp() {
			// Refills MP to the maximum; the MP setter clamps, so this can never exceed MPMax.
			MP = MPMax;
		}
		#endregion

		public cSamuraiData				Data {
			get { return m_Data; }
			set { m_Data = value; }
		}
		
		//---------------------------------------.
		public bool						isLevelMax {
			// Exact equality with the per-instance cap; a Level above the cap, for example after
			// an evolution, does not count as max.
			get { return Level == PrivateLevelMax; }
		}
		
		//---------------------------------------.
		public bool						isSamurailuckMax() {
			// Compares the decoded luck against the global luck cap.
			return SamuraiLuck >= cSamurai.SamuraiLuckMax;
		}
		
		//---------------------------------------.
		public bool						isSamuraiPartsLevelMax() {
			// Compares against the per-rarity parts-level cap.
			return m_SamuraiPartsLevel >= PrivateSamuraiPartsLevelMax;
		}
		
		//---------------------------------------.
		public byte						EquipCompCount {
			get { return m_EquipCompCount; }
			set { m_EquipCompCount = value; }
		}
		
		//---------------------------------------.
		public int						EquipCompCountMax {
			get {
				// Returns the index of the last non-None stage in the first 13 entries, not a
				// count. For example, if entries 0 to 4 are set and entry 5 is None, it returns 4;
				// if entry 0 is None it returns -1; if all 13 are set it returns 12.
				for ( int i=0; i<13; ++i ) {
					if ( Data.EquipComp[i] == eEquipComp.None ) return i-1;
				}
				return 12;
			}
		}
		
		//---------------------------------------.
		public bool						isEquipComp {
			get {
				// For each of the six slots, a is the item only if it is equipped and b is the
				// item regardless. The stage counts as complete only when every slot has an item
				// and every item is equipped.
				for ( int i = 0; i < 6; ++i ) {
					eEquipItem a = getEquipItem( i , true );
					eEquipItem b = getEquipItem( i , false );
					if ( b == eEquipItem.None ) return false;
					if ( a != b ) return false;
				}
				
				return true;
			}
		}
		
		//---------------------------------------.
		public bool						isEquipCompMax {
			get {
				// True when the current stage is the last one and all of its items are equipped.
				return m_EquipCompCount == EquipCompCountMax && isEquipComp;
			}
		}
		
		//---------------------------------------.
		public bool						isNeedEquipItem( eEquipItem id ) {
			// Looks only at the current stage: false if the item is not part of it or is already
			// equipped there, true if it still needs equipping.
			cEquipCompData comp = cGameManager.GetInstance().ParamManager
				.getEquipCompData( Data.EquipComp[ m_EquipCompCount ] );
			
			int index = comp.getItemIndex( id );
			if ( index < 0 ) return false;
			return !m_EquipItems[ index ];
		}
		
		//---------------------------------------.
		private eEquipItem				getEquipItem( int index , int compIndex , bool equip_check ) {
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			
			// Stages beyond the current one, negative stages, and stages past the 13-entry table
			// yield None.
			if ( 0 <= compIndex && compIndex <= m_EquipCompCount && compIndex < 13 ) {
				cEquipCompData comp = param.getEquipCompData( Data.EquipComp[ compIndex ] );
				
				bool check = true;
				
				//---------------------------------------.
				if ( equip_check && compIndex == m_EquipCompCount ) {
					// Equipped flags apply only to the current stage; earlier stages report all
					// their items, since they were completed.
					check = m_EquipItems[ index ];
				}
				
				//---------------------------------------.
				if ( 0 <= index && index < 6 && check ) {
					return comp.getItem( index );
				}
			}
			
			return eEquipItem.None;
		}
		
		//---------------------------------------.
		public eEquipItem				getEquipItem( int index , bool equip_check ) {
			// Queries the current stage.
			return getEquipItem( index , m_EquipCompCount , equip_check );
		}
		
		//---------------------------------------.
		public void						calcEquipItemParam() {
			// Rebuilds the equipment bonus from scratch. Each completed stage contributes all six
			// items twice, and the current stage contributes only its equipped items once. For
			// example, at stage 1 with two flags set, stage 0 adds its six items twice each and
			// stage 1 adds those two items once.
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			m_EquipItemParam.Clear();
			
			//---------------------------------------.
			for ( int i = 0; i <= m_EquipCompCount; ++i ) {
				//---------------------------------------.
				for ( int j = 0; j < 6; ++j ) {
					//---------------------------------------.
					eEquipItem id = getEquipItem( j , i , true );
					cEquipItemData data = param.getEquipItemData( id );
					
					//---------------------------------------.
					if ( data != null && id != eEquipItem.None ) {
						m_EquipItemParam.Add( data.Param );
						// Items of completed stages are added a second time here, which doubles
						// their bonus.
						if ( i < m_EquipCompCount ) {	
							m_EquipItemParam.Add( data.Param );
						}
					}
				}
			}
		}
		#region ■ debug関数
		//---------------------------------------.
		public void						setEquipItem( int index , bool enable ) {
			// Out-of-range indices are ignored; a valid change recomputes the equipment bonus
			// immediately.
			if ( index >= 0 && index < 6 ) {
				m_EquipItems[ index ] = enable;
				calcEquipItemParam();
			}
		}
		
		//---------------------------------------.
		public void						setEquipComp() {
			// Advancing the stage clears all six flags, so the new stage starts with nothing
			// equipped, and the bonus is recomputed to include the completed stage in full.
			++m_EquipCompCount;
			Array.Clear( m_EquipItems , 0 , m_EquipItems.Length );
			calcEquipItemParam();
		}
		#endregion
		
		#region ■ 最大値ショートカット
		//---------------------------------------.
		private static cExpTable		ExpTable {
			// Fetched through the game manager on every use, so it always reads the currently
			// loaded table.
			get {
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				return param.ExpTable;
			}
		}
		
		//---------------------------------------.
		private static cConstantsSamuraiData ConstData {
			get {
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				return param.ConstantsSamuraiData;
			}
		}
		
		//---------------------------------------.
		private static cConstantsSamuraiTypeMag	TypeMagTable {
			get {
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				return param.ConstantsSamuraiTypeMag;
			}
		}
		#endregion
		
		#region ■ バフ有無の判定
		//---------------------------------------.
		public float					checkBuff( eBattleParameter bp ) {
			// Returns the same buff multiplier that FixedParam applies to the stat.
			return getBattleStatusBuffRate( bp );
		}
		#endregion
		
		#region ■ トラップ関連
		//---------------------------------------.
		public void						setTrapStatus( cTrapStatus trap ) {
			// A null trap removes trap multipliers; otherwise its per-stat values multiply the
			// matching stats in FixedParam.
			m_Trap = trap;
		}
		#endregion
		
		#region ■ お気に入り設定
		//---------------------------------------.
		public bool						Friend		{ get { return m_Friend;		} set { m_Friend	= value; } }
		public bool						Guest		{ get { return m_Guest;			} set { m_Guest		= value; } }
		public bool						Appeal		{ get { return m_Appeal;		} set { m_Appeal	= value; } }

		//---------------------------------------.
		public bool						Favo		{ get { return m_Team != 0; } set { m_Team = value ? 1 : 0; } }
		/// <summary>
		/// Favo maps any non-zero m_Team to true, and setting Favo writes 1 or 0, so a larger
		/// FavoValue is replaced by 1 when Favo is set to true.
		/// </summary>
		public int						FavoValue	{ get { return m_Team; } set { m_Team = value; } }
		
		//---------------------------------------.
		public void						addDeck() { System.Threading.Interlocked.Increment( ref m_DeckRefer ); }
		/// <summary>
		/// addDeck and removeDeck adjust the reference count atomically, and clearDeck resets it
		/// with a plain write. InDeck holds while the count is above zero. Removable additionally
		/// needs no training, no appeal flag and no favorite mark.
		/// </summary>
		public void						removeDeck() { System.Threading.Interlocked.Decrement( ref m_DeckRefer ); }
		public void						clearDeck() { m_DeckRefer = 0; }
		public bool						InDeck { get { return m_DeckRefer > 0; } }
		
		//---------------------------------------.
		public bool						Removable { get { return ( m_DeckRefer == 0 && m_Training == eTraining.None && ( !m_Appeal ) && ( !Favo ) ); } }
		#endregion
		
		#region ■ 武器関連
		//---------------------------------------.
		public void						setWeapon( cWeapon weapon ) {
			
			// The old weapon is detached first, so its link is released even when the new one is
			// rejected.
			if ( m_Weapon != null ) {
				m_Weapon.SetEquipmentSamurai( null );
			}

			// A weapon that fails checkEquip is logged and dropped, leaving the samurai with no
			// weapon.
			if ( weapon != null && !weapon.checkEquip( this ) ) {
				Debug.LogError( "Equip illegal weapon." );
				weapon = null;
			}
			
			m_Weapon = weapon;

			if ( m_Weapon != null ) {
				// The weapon is told its new owner only after m_Weapon is set.
				m_Weapon.SetEquipmentSamurai( this );
			}
		}
		
		//---------------------------------------.
		public cWeapon					getWeapon() {
			return m_Weapon;
		}
		#endregion
		
		#region ■ 修行系
		//---------------------------------------.
		public eTraining				Training { get { return m_Training; } set { m_Training = value; } }
		public cTime					TrainingTime { get { return m_TrainingTime; } set { m_TrainingTime = value; } }
		/// <summary>
		/// Reports the equipped weapon's master ID, or None without a weapon.
		/// </summary>
		public eWeapon					Weapon { get { return m_Weapon != null ? m_Weapon.Data.ID : eWeapon.None; } }
		#endregion
		
		#region ■ 更新系
		//---------------------------------------.
		public bool						update( Samurai.Network.cSamuraiParam param ) {
			// A record for a different serial or samurai ID is rejected before anything changes,
			// and the method returns false.
			if ( m_Serial != param.Serial ) return false;
			if ( (uint)ID != param.ID ) return false;
			
			//---------------------------------------.
			Additive.update( param );
			
			//---------------------------------------.
			if ( param.Weapon != 0 && !m_Friend && !m_Pvp ) {
				// Weapons are resolved from the local player's inventory only for own, non-PvP
				// units; every other case clears the weapon.
				cWeapon weapon = cGameManager.GetInstance().ParamManager.Player.findWeapon( param.Weapon );
				setWeapon( weapon );
				
			} else {
				setWeapon( null );
				
			}
			
			//---------------------------------------.
			m_SamuraiType			= ( eSamuraiType )param.Type;
			// Level and luck go through their clamping properties, while exp, parts level and
			// parts count are written raw.
			Level					= param.Level;
			m_Exp					= ( int )param.Exp;
			m_SamuraiPartsLevel		= ( int )param.Rank;
			m_SamuraiPartsCount		= ( int )param.Parts;
			m_Team					= param.Team;
			SamuraiLuck				= param.Luck;
			
			//---------------------------------------.
			m_Training				= ( eTraining )param.Training;
			// The training finish time is rebuilt from the record on every update.
			m_TrainingTime			= new cTime( param.TrainingFinish );
			
			//---------------------------------------.
			m_EquipCompCount		= param.EquipComp;
			
			//---------------------------------------.
			for ( int i=0; i<7; ++i ) {
				// A command arrays shorter than seven leaves the missing slots at level 0 and exp
				// 0.
				m_Command[ i ].Level= i < param.CommandLevel.Length ? param.CommandLevel[ i ] : 0;
				m_Command[ i ].Exp  = ( int )( i < param.CommandExp.Length ? param.CommandExp[ i ] : 0 );
			}
			
			for ( int i=0; i<6; ++i ) {
				// The record's equip flags are read for all six slots.
				m_EquipItems[ i ] = param.Equip[ i ];
			}
			
			// Bonuses are recomputed before HP and MP are filled, because both maxima include
			// them.
			calcEquipItemParam();
			
			//---------------------------------------.
			initializeStatus( false );
			
			// HP and MP are refilled after the status reset, so an update always leaves the unit
			// at full HP and MP.
			HP = HPMax;
			MP = MPMax;
			
			m_SpecialCommandEnable	= param.Star5Action;
			m_CustomCommand			= ( eCommandAction )param.CustomCommand;
			
			// Runs last so quest unlocking sees the newly applied level.
			updateQuestOpen();
			
			return true;
		}
		
		//---------------------------------------.
		public void						updateQuestOpen() {
			//---------------------------------------.
			if ( m_Serial == 0 ) return;
			// Unowned, friend and PvP instances never advance quest unlocks.
			if ( m_Friend || m_Pvp ) return;
			
			//---------------------------------------.
			if ( m_Data.SpecialCommandQuest != 0 ) {
				// Only samurai whose master data names a special-command quest report their level.
				m_Data.updateQuestOpen( Level );
			}
		}
		
		//---------------------------------------.
		public bool						checkSpecialCommand() {
			// Returns the cached unlock flag and does not re-query the quest.
			return m_SpecialCommandEnable;
		}
		
		//---------------------------------------.
		public bool						checkSpecialCommandExist() {
			// True when the Special5 slot holds a command whose action data is marked special.
			cSamuraiCommand sc = m_Command[ cSamurai.Special5 ];
			return sc != null && sc.Data.isSpecial;
		}
		
		//---------------------------------------.
		public bool						checkSpecialSkillExist() {
			// Goes through getSamuraiSkill without force, so it is false while the special command
			// is locked.
			eSamuraiSkill ss = getSamuraiSkill( cSamurai.SpecialSkillIdx );
			return ss != eSamuraiSkill.None;
		}
		
		//---------------------------------------.
		private bool					getSpecialCommand() {
			//---------------------------------------.
			if ( m_Data.SpecialCommandQuest != 0 ) {
				// Queries the quest table only when the Special5 slot holds a real action.
				cSamuraiCommand sc = m_Command[ cSamurai.Special5 ];
				//---------------------------------------.
				if ( sc != null && sc.Action != eCommandAction.None ) {
					cQuestTable table = cGameManager.GetInstance().ParamManager.QuestTable;
					cQuestInfomation info = table.get( m_Data.SpecialCommandQuest );
					
					return info.checkQuestClear();
				}
			}
			return false;
		}
		
		//---------------------------------------.
		public bool						checkSpecialCommandUsable() {
			//---------------------------------------.
			if ( !checkSpecialCommand() ) return false;
			// Checks run from cheapest to most involved: the unlock flag, then the slot contents,
			// then full usability including statuses and cost.
			if ( !checkSpecialCommandExist() ) return false;
			if ( !checkCommandActionUsable( cSamurai.Special5 ) ) return false;
			
			return true;
		}
		
		//---------------------------------------.
		public void						Resurrection() {
			//---------------------------------------.
			initializeHP();
			
			//---------------------------------------.
			m_Down = false;
			
			// Unlike clearStatus, this keeps m_Stun and m_Burst, clears m_Getaway, and always
			// clears passive statuses.
			m_AlreadyBurst = false;
			m_Getaway = false;
			m_Interrupt = null;
			
			bool passive = false;
			ClearBattleStatus( true , passive );
		}
		
		//---------------------------------------.
		public float					getHPRate() {
			// Fraction of HP left; 500 of 2000 gives 0.25.
			float r = ( float )HP / ( float )HPMax;
			return r;
		}
		
		//---------------------------------------.
		public float					getMPRate() {
			float r = ( float )MP / ( float )MPMax;
			return r;
		}
		#endregion

		#region ■ Samuraiプロパティ
		public bool						isNoDamage() {
			// Exact float comparison, so only a completely full HP bar counts.
			if ( getHPRate() == 1f ) return true;
			return false;
		}
		
		//---------------------------------------.
		override public bool			IsDead { get { return !( ( HP > 0 ) && ( !Getaway ) ); } }
		
		//---------------------------------------.
		public float					ExpRatio {
			get {
				// Progress within the current level. For example, with begin 100, end 300 and Exp
				// 200, the ratio is 0.5; at the per-instance cap it reports 1.
				int lv = Level;
				
				if ( lv < PrivateLevelMax ) {
					int begin	= ExpTable.getSamuraiExpFromLevel( lv		, Rare , SamuraiPartsLevel );
					int end		= ExpTable.getSamuraiExpFromLevel( lv + 1	, Rare , SamuraiPartsLevel );
					
					return ( float )( ( Exp ) - ( begin ) ) / ( float )( ( end ) - ( begin ) );
				}
				
				return 1f;
			}
		}
		
		//---------------------------------------.
		public int						ExpNeed {
			get {
				int lv = Level;
				
				if ( lv < PrivateLevelMax ) {
					// Exp still needed for the next level, or 0 at the per-instance cap.
					int end		= ExpTable.getSamuraiExpFromLevel( lv + 1	, Rare , SamuraiPartsLevel );
					
					return ( end ) - ( Exp );
				}
				
				return 0;
			}
		}
		
		//---------------------------------------.
		public float					getCommandExpRatio( int index ) {
			// A null slot reads as 0.
			return m_Command[ index ] != null ? m_Command[ index ].ExpRatio : 0f;
		}
		
		//---------------------------------------.
		public bool						checkWeakElement( eElement element ) {
			if ( element == eElement.None ) {
				return false;
			}
			
			// Only the one element that Utility reports as weak against this samurai's element
			// counts; None never does.
			if ( element == Utility.GetWeakElement( Element ) ) {
				return true;
			}
			return false;
		}

		//---------------------------------------.
		public string					CueSheetName { get { return m_Data.CueSheetName; } }
		
		//---------------------------------------.
		public int						SellPrice {
			get {
				// The sell price is a two-stage expression. Four sub-expressions get Level,
				// GrowCount, CompCount and Luck substituted and are evaluated to integers; those
				// results and the rarity factor are then substituted into the price expression and
				// evaluated.
				cConstantsSamuraiSell	coef			= cGameManager.GetInstance().ParamManager.ConstantsSamuraiSell;
				string					eStoragePrice	= coef.SellPriceExpression;
				string					eStorageLevel	= coef.LevelParamExpression;
				string					eStorageGrow	= coef.GrowParamExpression;
				string					eStorageComp	= coef.EquipCompParamExpression;
				string					eStorageLuck	= coef.LuckParamExpression;
				int						eKeyRarity		= coef.RareFactor[ ( int )Rare ];

				eStorageLevel = eStorageLevel.Replace( "Level"		, Level.ToString() );
				eStorageGrow = eStorageGrow.Replace( "GrowCount"	, SamuraiPartsLevel.ToString() );
				eStorageComp = eStorageComp.Replace( "CompCount"	, EquipCompCount.ToString() );
				eStorageLuck = eStorageLuck.Replace( "Luck"			, SamuraiLuck.ToString() );

				// Each sub-expression is evaluated on its own before being substituted, so the
				// price expression only sees plain integers.
				int						eValueLevel		= cMath.EvaluateInteger( eStorageLevel );
				int						eValueGrow		= cMath.EvaluateInteger( eStorageGrow );
				int						eValueComp		= cMath.EvaluateInteger( eStorageComp );
				int						eValueLuck		= cMath.EvaluateInteger( eStorageLuck );
				
				// Placeholders are replaced in order, so the placeholder names in the configured
				// expression must not overlap in a way that an earlier replacement would break.
				eStoragePrice = eStoragePrice.Replace( "LevelParam"		, eValueLevel.ToString() );
				eStoragePrice = eStoragePrice.Replace( "GrowParam"		, eValueGrow.ToString() );
				eStoragePrice = eStoragePrice.Replace( "EquipCompParam"	, eValueComp.ToString() );
				eStoragePrice = eStoragePrice.Replace( "LuckParam"		, eValueLuck.ToString() );
				eStoragePrice = eStoragePrice.Replace( "RarityParam"	, eKeyRarity.ToString() );
				
				return cMath.EvaluateInteger( eStoragePrice );
			}
		}
		#endregion
		
		#region ■ 行動選択色
		//---------------------------------------.
		public bool						checkCommandActionUsable( int index ) {
			
			// Fails fast: no command (including a locked special), incapacity, confusion or anger,
			// a ban matching the attack type, exhausted usage, or too little of the resource the
			// command spends.
			cSamuraiCommand command = getCommand( index );
			if ( command == null ) return false;
			
			//---------------------------------------.
			if ( checkBattleStatusIncapacitate() ) return false;
			if ( checkBattleStatusConfuse() ) return false;
			if ( checkBattleStatusAngry() ) return false;

			if ( command.Data.AttackType == eAttackType.Physical ) {
				if ( checkBattleStatusBanPhysical() ) return false;
			} else if ( command.Data.AttackType == eAttackType.Magic ) {
				if ( checkBattleStatusBanMagic() ) return false;
			}

			//---------------------------------------.
			if ( !command.isUsage() ) {
				return false;
			}
			
			// HP-cost commands are checked against current HP and the rest against MP, using the
			// cost from getCommandMp.
			if ( command.Data.FlagHP ) {
				if ( this.HP < getCommandMp( index ) ) return false;
			} else {
				if ( this.MP < getCommandMp( index ) ) return false;
			}
			
			return true;
		}
		#endregion
		
		#region ■ Cost関連
		//---------------------------------------.
		public int						getCommandMp( int index ) {
			// Out-of-range indices and empty or locked slots cost 0. The reduce rate from battle
			// status scales both kinds of cost.
			if ( index >= 0 && index < 7 ) {
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				eCommandAction ca = getCommandAction( index );
				float reduce = getBattleStatusReduceCPRate();
				if ( ca != eCommandAction.None ) {
					cCommandActionData data = param.getCommandActionData( ca );
					if ( data.FlagHP ) {
						// For HP-cost commands, MP is a percentage of HPMax. For example, with
						// HPMax 2000, MP 10 and reduce 0.5, the cost is 100. Otherwise the cost is
						// MP times reduce, so 30 times 0.8 gives 24, truncated toward zero.
						int cost = (int)((float)HPMax * (float)data.MP / 100.0f * reduce);
						return cost;
					} else {
						int cost = (int)(data.MP * reduce);
						return cost;
					}
				}
			}
			
			return 0;
		}
		#endregion
		
		#region ■ CP判定
		//---------------------------------------.
		public bool						checkCommandMp( int index ) {
			// Always compares against MP, whatever the command's cost type;
			// checkCommandActionUsable is the check that switches to HP.
			int mp = getCommandMp( index );
			
			return MP >= mp;
		}
		#endregion
		
		#region ■ アクション値含む場合
		//---------------------------------------.
		public int						getCommandActionParam( eCommandAction id ) {
			// None, and any action this samurai does not currently expose, gives 0.
			if ( id == eCommandAction.None ) {
				return 0;
			}
			
			cSamuraiCommand sc = getCommand( id );
			if ( sc == null ) {
				return 0;
			}
			
			return sc.getParam();
		}
		#endregion
		
		#region ■ フラグチェック
		//---------------------------------------.
		public bool						enableAllAttack() {
			//---------------------------------------.
			if ( IsDead ) return false;
			// Any blocking status, down or stun disables all-target attacks, and so does a ban on
			// physical actions.
			if ( checkBattleStatusBanPhysical() ) return false;
			//---------------------------------------.
			if ( checkBattleStatusIncapacitate() ) return false;
			
			//---------------------------------------.
			if ( checkBattleStatusConfuse() ) return false;
			
			//---------------------------------------.
			if ( checkBattleStatusFear() ) return false;
			
			//---------------------------------------.
			if ( checkBattleStatusAge() ) return false;
			
			//---------------------------------------.
			if ( checkBattleStatusDebility() ) return false;
			if ( checkBattleStatusAngry() ) return false;
			
			//---------------------------------------.
			if ( Down ) return false;
			
			//---------------------------------------.
			if ( Stun ) return false;
			
			//---------------------------------------.
			return true;
		}
		
		//---------------------------------------.
		public float					getAbsorptionElement( eElement e ) {
			// Master data stores percentages; 50 becomes 0.5. Reflex values below are scaled the
			// same way.
			return m_Data.getAbsorptionElement( e ) * 0.01f;
		}

		//---------------------------------------.
		public bool						checkAbsorptionElement( eElement e ) {
			return getAbsorptionElement( e ) > 0f;
		}
		
		//---------------------------------------.
		public float					getReflexElement( eElement e ) {
			return m_Data.getReflexElement( e ) * 0.01f;
		}
		
		//---------------------------------------.
		public bool						checkReflexElement( eElement e ) {
			return getReflexElement( e ) > 0f;
		}
		
		//---------------------------------------.
		public float					getResistDown() {
			return m_Data.ResistDown;
		}
		#endregion

		#region ■ バトル開始時の初期化
		//---------------------------------------.
		public void						initializeSamuraiCommandUsage() {
			// Every slot must be non-null here; each constructor fills all seven.
			foreach ( cSamuraiCommand cmd in m_Command ) {
				cmd.initializeUsage();
			}
		}
		#endregion
		
		#region ■ 行動使用率関連
		//---------------------------------------.
		public void						countUseSamuraiCommand( int index ) {
			// Indices of 7 or more and empty slots are ignored.
			if ( index >= 7 ) {
				return;
			}
			
			cSamuraiCommand cmd = m_Command[ index ];
			if ( cmd == null ) {
				return;
			}
			
			cmd.countUse();
		}
		
		//---------------------------------------.
		public bool						checkUsageSamuraiCommand( int index ) {
			if ( index >= 7 ) {
				return false;
			}
			
			cSamuraiCommand cmd = m_Command[ index ];
			if ( cmd == null ) {
				return false;
			}
			
			return cmd.isUsage();
		}
		
		//---------------------------------------.
		public float					getUsageSamuraiCommandRate( int index ) {
			if ( index >= 7 ) {
				return 0f;
			}
			
			cSamuraiCommand cmd = m_Command[ index ];
			if ( cmd == null ) {
				return 0f;
			}
			
			return cmd.getUsageRate();
		}
		#endregion
		#region ■ 空気ゲージ
		//---------------------------------------.
		public void						setKunoichi(cKunoichi kunoichi){
			// Passing null turns off kunoichi boosts, because kunoichiGradeValid then fails.
			m_kunoichi = kunoichi;
		}
		#endregion
		
		#region ■ ダウン判定
		//---------------------------------------.
		public bool						checkEnableDamage( eElement e ) {
			// Absorbed or reflected elements deal no damage, so they can trigger neither down nor
			// stun.
			if ( checkAbsorptionElement( e ) ) return false;
			if ( checkReflexElement( e ) ) return false;
			return true;
		}
		
		//---------------------------------------.
		public bool						checkEnableDown( eElement e ) {
			// Down needs the unit not already down, a damaging element, and that element being its
			// weakness.
			if ( m_Down ) return false;
			if ( !checkEnableDamage( e ) ) return false;
			if ( !checkWeakElement( e ) ) return false;
			return true;
		}
		
		//---------------------------------------.
		public bool						checkEnableStun( eElement e ) {
			// Stun needs the base class's stun eligibility and a damaging element, with no
			// weakness requirement.
			if ( !enableStun() ) return false;
			if ( !checkEnableDamage( e ) ) return false;
			return true;
		}
		#endregion
		
		#region ■ 化身変化用処理
		//---------------------------------------.
		public void						setEquipItems( cSamurai samurai ) {
			// Copies the stage and flags from another samurai and recomputes bonuses, so the bonus
			// reflects this instance's own master data for that stage.
			for ( int i=0; i<m_EquipItems.Length; ++i ) {
				m_EquipItems[i] = samurai.m_EquipItems[i];
			}
			
			m_EquipCompCount = samurai.m_EquipCompCount;
			calcEquipItemParam();
		}

		//---------------------------------------.
		public cSamurai					createEvolution() {
			// No evolution target, or unknown master data, gives null.
			cSamuraiData data = cGameManager.GetInstance().ParamManager.getSamuraiData( Data.NextId );
			if ( data == null ) return null;
			
			// The result is a new unowned instance with serial 0, built from the target's master
			// data.
			cSamurai res				= new cSamurai( data , 0 );
			
			// Level is set to the old unit's per-instance cap, then clamped by the global Level
			// setter.
			res.Level					= PrivateLevelMax;
			res.SamuraiPartsLevel		= SamuraiPartsLevel;
			
			res.setEquipItems( this );
			
			res.SamuraiLuck				= SamuraiLuck;

			// Additive bonuses are copied into a new object, so the evolved unit does not share
			// them with the source.
			res.Additive				= new cSamuraiAdditiveParam( this.Additive );

			//---------------------------------------.
			if ( getWeapon() != null ) {
				// The weapon is cloned and marked not equipped before being attached, so the
				// source's weapon object is not moved to the result.
				cWeapon wResult = new cWeapon( getWeapon() );
				wResult.Equip = false;
				res.setWeapon( wResult );
			}

			return res;
		}
		#endregion
		
		#region ■ 戦闘力計算関連
		//---------------------------------------.
		public int						TotalPower {
			get {
				// Weighted sum of all fourteen live stats using per-parameter rates, truncated to
				// int, so it reflects current buffs, trap, kunoichi and down factors.
				float param = 0;
				param += m_Constants.getPowerRate( eBattleParameter.Hp		) * HPMax;
				param += m_Constants.getPowerRate( eBattleParameter.Mp		) * MPMax;
				param += m_Constants.getPowerRate( eBattleParameter.Atk		) * Atk;
				param += m_Constants.getPowerRate( eBattleParameter.Def		) * Def;
				param += m_Constants.getPowerRate( eBattleParameter.MAtk	) * MAtk;
				param += m_Constants.getPowerRate( eBattleParameter.MDef	) * MDef;
				param += m_Constants.getPowerRate( eBattleParameter.Agi		) * Agi;
				param += m_Constants.getPowerRate( eBattleParameter.Luck	) * Luck;
				param += m_Constants.getPowerRate( eBattleParameter.Faith	) * Faith;
				param += m_Constants.getPowerRate( eBattleParameter.Care	) * Care;
				param += m_Constants.getPowerRate( eBattleParameter.Sp_Atk	) * Sp_Atk;
				param += m_Constants.getPowerRate( eBattleParameter.Sp_Def	) * Sp_Def;
				param += m_Constants.getPowerRate( eBattleParameter.Sp_MAtk	) * Sp_MAtk;
				param += m_Constants.getPowerRate( eBattleParameter.Sp_MDef	) * Sp_MDef;
				
				return ( int )param;
			}
		}
		
		//---------------------------------------.
		private int						FixedParam( eBattleParameter bp , int param , int additive , int equip_item_param , int weapon_param , float type_mag, float kunoichiGrade_mag , float trap_mag = 1f , float down_rate = 1f ) {
			//---------------------------------------.
			float parts_bonus			= 0f;
			// Parts bonus and growth value come from stat-specific tables: Agi and Care have their
			// own, and every other parameter, including None for HP and MP, uses the generic
			// tables keyed by growth type.
			float grow_value			= 0f;
			
			//---------------------------------------.
			switch ( bp ) {
			//---------------------------------------.
			case eBattleParameter.Agi	: parts_bonus = ExpTable.getSamuraiPartsLevelAgilityMag( m_SamuraiPartsLevel ); grow_value = ExpTable.getSamuraiAgilityGrowthParam( Level , m_Data.Rare ); break;
			case eBattleParameter.Care	: parts_bonus = ExpTable.getSamuraiPartsLevelCareMag( m_SamuraiPartsLevel ); grow_value = ExpTable.getSamuraiCareGrowthParam( Level , m_Data.Rare ); break;
			default						:
			case eBattleParameter.Luck	:
			case eBattleParameter.Faith	: parts_bonus = ExpTable.getSamuraiPartsLevelMag( m_SamuraiPartsLevel ); grow_value = ExpTable.getSamuraiGrowthParam( Level , m_Data.Rare , m_Data.GrowthType ); break;
			}
			
			
			//---------------------------------------.
			string eValue = ConstData.ParamExpression;
			// Placeholders in the configured expression are replaced with the values' default
			// string forms before evaluation.
			eValue = eValue.Replace( "SS_Param"				, param							.ToString() );
			eValue = eValue.Replace( "SS_GrowValue"			, grow_value					.ToString() );
			eValue = eValue.Replace( "SS_PartsBonus"		, parts_bonus					.ToString() );
			eValue = eValue.Replace( "SS_EquipItemParam"	, equip_item_param				.ToString() );
			eValue = eValue.Replace( "SS_TypeMag"			, type_mag						.ToString() );
			
			// Weapon and additive bonuses are added after the expression, and then trap and
			// kunoichi multiply the total. For example, 100 from the expression, plus 20 and 5,
			// times 1 and 1.1, gives 137, and the result is raised to at least 1.
			int result = ( int )( ( ( float )cMath.Evaluate( eValue ) + weapon_param + additive ) * trap_mag * kunoichiGrade_mag );
			if ( result < 1 ) result = 1;
			
			//---------------------------------------.
			float buff = getBattleStatusBuffRate( bp );
			// Buff and down rates apply after the floor of 1, each truncating. For example, 137
			// with a buff of 1.5 gives 205.
			if ( buff != 1f ) {
				result = ( int )( result * buff );
			}
			
			if ( down_rate != 1f ) {
				result = ( int )( result * down_rate );
			}
			
			// The final value is capped at ParamMax.
			return result >= ParamMax ? ParamMax : result;
		}
		#endregion
		
		#region ■ celアトラステクスチャ管理
		//---------------------------------------.
		public IEnumerator loadAtlas( bool DLCDownloadMode = false)
		{
			// Loading runs as a coroutine started through the game manager, and the caller resumes
			// when it ends.
			yield return cGameManager.StartCoroutine( m_Data.loadAtlas( DLCDownloadMode) );
		}
		
		//---------------------------------------.
		public void						releaseAtlas() {
			m_Data.releaseAtlas();
		}
		
		//---------------------------------------.
		public UIAtlas					getAtlas() { 
			// Returns null until the atlas asset is loaded.
			return m_Data.AtlasAsset != null ? m_Data.AtlasAsset.UIAtlas : null;
		}
		
		//---------------------------------------.
		public Vector2					getAtlasSize( string key ) {
			return m_Data.getAtlasSize( key );
		}
				
		//---------------------------------------.
		public IEnumerator loadThumbAtlas( bool DLCDownloadMode = false)
		{
			yield return cGameManager.StartCoroutine( m_Data.loadThumbAtlas(  DLCDownloadMode ) );
		}
		
		//---------------------------------------.
		public void						releaseThumbAtlas() {
			m_Data.releaseThumbAtlas();
		}
		
		//---------------------------------------.
		public UIAtlas					getThumbAtlas() { 
			return m_Data.getThumbAtlas();
		}
		
		//---------------------------------------.
		public Vector2					getThumbAtlasSize( string key ) {
			return m_Data.getThumbAtlasSize( key );
		}
		
		//---------------------------------------.
		public void						AddReferenceAtlas() {
			m_Data.AddReferenceAtlas();
		}
		//---------------------------------------.
		public void						AddReferenceThumbAtlas() {
			m_Data.AddReferenceThumbAtlas();
		}
		#endregion
		
		#region ■ 侍タイプの初期化
		//---------------------------------------.
		public void						initSamuraiType() {
			//---------------------------------------.
			int index = 0;
			// Collects the non-None types from master data into a seven-entry buffer and then
			// picks one uniformly. Unity's integer Random.Range excludes its upper bound, so with
			// three types the pick is 0, 1 or 2.
			eSamuraiType[] types = new eSamuraiType[ 7 ];
			Array.Clear( types , 0 , 7 );
			
			//---------------------------------------.
			foreach ( eSamuraiType t in m_Data.SamuraiTypes ) {
				if ( t != eSamuraiType.None ) {
					types[ index ] = t;
					++index;
				}
			}
			
			//---------------------------------------.
			int rnd = UnityEngine.Random.Range( 0 , index );
			// With no non-None types, the range is empty, Unity returns 0, and the cleared first
			// entry is used.
			m_SamuraiType = types[ rnd ];
			
			// The type changes every type multiplier, so HP is refilled to the new maximum.
			initializeHP();
		}
		#endregion
		
		#region ■ アセットパス取得
		//---------------------------------------.
		public string					ActorPath { get { return Data.getActorPath( this ); } }
		// フィールドの読み込み (Field.cResourceLoader) で前もって読むパス (アクター)
		public string					Cpk { get { return ActorPath; } }
		// 演出のキーに入れる侍の名 (samurai_0001 など)
		public string					DataID { get { return Data.ActorNameBase; } }
		#endregion
		
		#region ■ 経験値相当の関数
		//---------------------------------------.
		public int						addExp( int exp ) {
			// Exp is capped at the total for the per-instance level cap, and levels are raised one
			// at a time while the next threshold is met. For example, at Level 5 with 400 exp,
			// adding 300 gives 700; if level 6 needs 500 and level 7 needs 800, the unit ends at
			// level 6 and the method returns 1.
			int lvUp = 0;
			
			//---------------------------------------.
			if ( Level < PrivateLevelMax ) {
				
				//---------------------------------------.
				int max = ExpTable.getSamuraiExpFromLevel( PrivateLevelMax , Rare , SamuraiPartsLevel );
				
				//---------------------------------------.
				exp += m_Exp;
				if ( exp > max ) {
					exp = max;
				}
				
				m_Exp = exp;
				
				// Each threshold is read with the current rarity and parts level, so the loop
				// stops at the per-instance cap.
				while ( Level < PrivateLevelMax && exp >= ExpTable.getSamuraiExpFromLevel( Level + 1 , Rare , SamuraiPartsLevel ) ) {
					++Level;
					++lvUp;
				}
				
			}
			
			// Quest unlocks are re-checked only when at least one level was gained.
			if ( lvUp > 0 ) updateQuestOpen();
			
			return lvUp;
		}
		/// <summary>
		/// Preview only: it returns the level that adding exp would reach, not the count, and
		/// changes nothing. Unlike addExp, it does not cap the exp total.
		/// </summary>
		public int checkLevelUp( int exp ) {
			int lv = Level;
			
			if ( Level < PrivateLevelMax ) {
				exp += m_Exp;
				while ( lv < PrivateLevelMax && exp >= ExpTable.getSamuraiExpFromLevel( lv + 1 , Rare , SamuraiPartsLevel ) ) {
					++lv;
				}
			}
			
			return lv;
		}
		#endregion
		#region ■ 経験値相当の関数
		//---------------------------------------.
		public int						addSamuraiPartsCount( int partsCount ) {
			// Mirrors addExp for parts. The count is capped at the per-rarity maximum level's
			// threshold, the parts level climbs while thresholds are met, and the number of levels
			// gained is returned.
			int lvUp = 0;
			
			//---------------------------------------.
			if ( m_SamuraiPartsLevel < PrivateSamuraiPartsLevelMax ) {
				
				//---------------------------------------.
				int max = ExpTable.getSamuraiPartsCountFromLevel( PrivateSamuraiPartsLevelMax , Rare );
				
				//---------------------------------------.
				partsCount += m_SamuraiPartsCount;
				if ( partsCount > max ) {
					partsCount = max;
				}
				
				m_SamuraiPartsCount = partsCount;
				
				// Each step re-reads the threshold for the next parts level; the loop stops at the
				// per-rarity cap.
				while ( m_SamuraiPartsLevel < PrivateSamuraiPartsLevelMax && partsCount >= ExpTable.getSamuraiPartsCountFromLevel( m_SamuraiPartsLevel + 1 , Rare ) ) {
					m_SamuraiPartsLevel++;
					++lvUp;
				}
				
			}
			
			return lvUp;
		}
		#endregion
		
		#region ■ isNew関連
		/// <summary>
		/// Per-instance new mark, separate from the master data's flag.
		/// </summary>
		private bool m_IsNewSerial = false;
		//---------------------------------------.
		public bool IsNewSerial {
			get { return m_IsNewSerial; }
			set { m_IsNewSerial = value; }
		}
		
		//---------------------------------------.
		public bool IsNew {
			get { return m_Data.IsNew || m_IsNewSerial; }
			// Setting true marks only this instance. Setting false clears both this instance and
			// the shared master-data flag, which also clears it for every instance that shares
			// that data.
			set { if ( value ) m_IsNewSerial = true; else m_Data.IsNew = m_IsNewSerial = false; }
		}
		#endregion
		
		#region ■ オーバーライド
		//---------------------------------------.
		override public void			UpdateBattleStatus( int care = 0 ) {
			// The caller's care value is ignored and replaced by this samurai's Care stat. The two
			// overrides below do the same.
			care = Care;
			base.UpdateBattleStatus( care );
		}

		//---------------------------------------.
		override public int				UpdateBattleStatusPoison( int care = 0 ) { 
			care = Care;
			return base.UpdateBattleStatusPoison( care );
		}
		
		//---------------------------------------.
		override public void			UpdateBattleStatusKunoichiCommand( int care = 0 ) {
			care = Care;
			base.UpdateBattleStatusKunoichiCommand( care );
		}
		#endregion
		
		#region ■ クエスト進行による特殊アクション有効化
		//---------------------------------------.
		public bool						checkSpecialCommand( int quest_id ) {
			//---------------------------------------.
			if ( !m_SpecialCommandEnable && m_Data.SpecialCommandQuest == quest_id ) {
				// Unlocks the special command only when it was still locked and the quest ID
				// matches; it returns true only on that transition.
				m_SpecialCommandEnable = true;
				return true;
			}
			return false;
		}
		#endregion
		
		#region ■ 進化で辿り着く最初の侍のレアリティを取得
		//---------------------------------------.
		public eRare					getRareMax() {
			return cSamurai.GetRareMax( m_Data );
		}
		//---------------------------------------.
		public static eRare GetRareMax( cSamuraiData _data )
		{
			// Follows the NextId chain to its end and returns the last rarity; it stops early if a
			// link has no data. A null argument gives Level1.
			cSamuraiData l_data = _data;

			if ( l_data == null ) {
				return eRare.Level1;
			}

			for ( ;; ) {
				if (l_data.NextId == eSamurai.None) {
					break;
				}
				
				cSamuraiData next = cGameManager.GetInstance().ParamManager.getSamuraiData( l_data.NextId );
				if ( next == null ) break;

				l_data = next;
			}

			return l_data.Rare;
		}
		#endregion
		
		#region ■ チート用全MAX化
		//---------------------------------------.
		public void						setMax() {
			//-----------------------------------------------.
			if ( Data.FeedType != eFeedType.None ) return;
			
			//-----------------------------------------------.
			// パーツ削除
			m_SamuraiPartsCount = 0;
			// Parts count is reset and then raised to the per-rarity cap, so the parts level
			// climbs from its current value to the cap.
			addSamuraiPartsCount( ExpTable.getSamuraiPartsCountFromLevel( PrivateSamuraiPartsLevelMax , Rare ) );
			
			//-----------------------------------------------.
			// レベルと経験値
			m_Exp = 0;
			
			// Exp is reset but Level is not, so addExp climbs from the current level to
			// PrivateLevelMax, which the parts step may just have raised.
			addExp( ExpTable.getSamuraiExpFromLevel( PrivateLevelMax , Rare , SamuraiPartsLevel ) );
			//-----------------------------------------------.
			// 装備
			m_EquipCompCount = 0;
			// The stage is reset to 0 and advanced with setEquipComp up to the last index; each
			// step clears the flags, and then all six slots of the final stage are equipped. With
			// a maximum of -1 the loop does not run.
			int ecCount = EquipCompCountMax;
			while ( m_EquipCompCount < ecCount ) {
				setEquipComp();
			}
			for ( int i=0; i<6; ++i ) {
				setEquipItem( i , true );
			}
			
			//-----------------------------------------------.
			// ★5専用技
			m_SpecialCommandEnable = Data.SpecialCommandQuest == 0 ? false : true;
			
			//-----------------------------------------------.
			// コマンド
			foreach ( cSamuraiCommand cmd in Command ) {
				// Empty slots are skipped; every other command is raised to its own maximum.
				if ( cmd == null ) continue;
				cmd.setMax();
			}
		}
		#endregion
		
		#region ■ Atom変換
		//---------------------------------------.
		public cSamuraiAtom convertToAtom()
		{
			cSamuraiAtom l_new = new cSamuraiAtom();

			// Level and luck are read through their properties, so the atom holds plain values
			// that the atom constructor writes back through the same properties.
			l_new.m_Serial = this.Serial;
			l_new.m_ID = this.ID;
			l_new.m_Friend = this.m_Friend;
			l_new.m_Guest = this.m_Guest;
			// No weapon is stored as serial 0, which the atom constructor treats as no weapon.
			l_new.m_WeaponSerial = (uint)(m_Weapon!=null?m_Weapon.Serial:0);
			l_new.m_SamuraiType = this.m_SamuraiType;
			l_new.m_Level = this.Level;
			l_new.m_Exp = this.Exp;
			l_new.m_SamuraiPartsLevel = this.m_SamuraiPartsLevel;
			l_new.m_SamuraiPartsCount = this.m_SamuraiPartsCount;
			l_new.m_Team = m_Team;
			l_new.m_SamuraiLuck = this.SamuraiLuck;
			l_new.m_EquipCompCount = this.m_EquipCompCount;

			for ( int idx = 0; idx < 7; ++idx ) {
				// Command level and exp are saved for all seven slots, matching the restore loop
				// in the atom constructor.
				l_new.m_CommandLevel[ idx ] = this.m_Command[ idx ].Level;
				l_new.m_CommandExp[ idx ] = this.m_Command[ idx ].Exp ;
			}

			for ( int i = 0; i < 6; ++i ) {
				l_new.m_EquipItems[ i ]  = this.m_EquipItems[ i ];
			}

			l_new.m_SpecialCommandEnable = m_SpecialCommandEnable;
			l_new.m_CustomCommand = m_CustomCommand;
			
			return l_new;			
		}
		#endregion

		#region ■ 闘技場で使用するR床MP再構築
		public void updateMPAtQuestStart()
		{
			// ▼MPMaxに対して、チャクラ初期値のパーセンテージを乗算
			cBattleConstantsData battleConstantsData = cGameManager.GetInstance().ParamManager.BattleConstantsData;
			// Sets MP to a weapon-type percentage of MPMax with integer division. For example,
			// MPMax 250 with 40 percent gives 100; the MP setter then clamps the result.
			MP = MPMax * battleConstantsData.GetChakraInitialValue((WeaponType)) / 100;
		}
		#endregion
		#region ■ 成長限界状態かどうか
		//---------------------------------------.
		/// <summary>
		/// 成長限界状態かどうか。
		/// </summary>
		/// <returns><c>true</c>, if growth limit was checked, <c>false</c> otherwise.</returns>
		public bool checkGrowthLimit()
		{
			// ▼レベルマックスでない場合
			if( isLevelMax == false ) {
				return false;
			}
			
			// ▼コマンドアクションで、レベルマックスでないものがある場合
			for (int idx = 2; idx < 7; ++idx ) {
				// Slots 0 and 1 (guard and normal attack) are skipped. getCommand returns null for
				// empty slots and for a locked special slot, so those are skipped too.
				cSamuraiCommand command = this.getCommand( idx );
				if ( command == null ) {
					continue;
				}
				
				if( command.Action == eCommandAction.None ) {
					continue;
				}
				
				if( command.isLevelMax == false ) {
					return false;
				}
			}
			
			// ▼追加パラメータがマックスでない場合
			if( this.Additive.checkAllMax() == false ) {
				// Besides level and commands, growth also counts as limited only when every
				// additive bonus is at its cap and luck is at its cap.
				return false;
			}
			
			// ▼大吉が限界でない場合
			if( this.isSamurailuckMax() == false ) {
				return false;
			}
			
			return true;
		}
		#endregion
		
		#region ■ ベヘモス用デモメント取得
		//---------------------------------------.
		private string					getCommandDemoName( string key ) {
			
			// The text for the key is the default result. If the switch-actor data maps that text,
			// the mapped value replaces it; the lookup is keyed by the resolved text, not the key.
			string res = Text.Get( key ); // デフォルト
			
			//---------------------------------------.
			cSwitchSamuraiActorData actor = Data.getSwitchSamuraiActorData( this );
			
			//---------------------------------------.
			if ( actor != null && actor.Demo.ContainsKey( res ) ) {
				res = actor.Demo[ res ];
			}
			
			//---------------------------------------.
			return res;
		}
		
		//---------------------------------------.
		private string					getCommandDemoNameIndex( eCommandAction ca , string prefix ) {
			//---------------------------------------.
			if ( ca == eCommandAction.None ) return string.Empty;
			
			//---------------------------------------.
			string TextName = prefix + string.Format( "{0:0000}" , ( int )ca );
			// The key is the prefix followed by the action number padded to four digits; action 12
			// with CommandAction gives CommandAction0012.
			return getCommandDemoName( TextName );
		}
		
		//---------------------------------------.
		public string					getCommandDemoNameSolo( eCommandAction ca ) {
			// Solo, PvP player and PvP rival names differ only in the key prefix.
			return getCommandDemoNameIndex( ca , "CommandAction" ); // デフォルト
		}
		
		//---------------------------------------.
		public string					getCommandDemoNamePvpPlayer( eCommandAction ca ) {
			return getCommandDemoNameIndex( ca , "PCommandAction" );
		}
		
		//---------------------------------------.
		public string					getCommandDemoNamePvpRival( eCommandAction ca ) {
			return getCommandDemoNameIndex( ca , "PEnemyAction" );
		}
		
		//---------------------------------------.
		public string					getConfuseCommandDemoNameSolo() {
			// Confusion replaces the chosen command with an action picked by weapon type, and its
			// name then goes through the same lookup.
			eCommandAction ca = cBattleCalcCommon.getCommandActionConfuse( WeaponType );
			return getCommandDemoNameSolo( ca );
		}
		
		//---------------------------------------.
		public string					getConfuseCommandDemoNamePvpPlayer() {
			eCommandAction ca = cBattleCalcCommon.getCommandActionConfuse( WeaponType );
			return getCommandDemoNamePvpPlayer( ca );
		}
		
		//---------------------------------------.
		public string					getConfuseCommandDemoNamePvpRival() {
			eCommandAction ca = cBattleCalcCommon.getCommandActionConfuse( WeaponType );
			return getCommandDemoNamePvpRival( ca );
		}
		#endregion
	}
}
