/*
 * Holds one kunoichi's runtime state on top of its shared master record: the grade, the masked
 * Life, LifeBase and MP, the spa and tired state, the weapon, the accessory flags and the intimacy
 * values. Grade drives LifeMax and MPMax, the unlocked skills and commands, and the grade data
 * that the stat boosts and accessory slots read from the parameter manager. Life is not ticked
 * over time; cure() rebuilds it on demand from LifeBase, LifeBaseTime and the game server clock,
 * so those three values must always be set together, as updateLife and update do. The file also
 * defines a per-battle command instance with a turn countdown, and the command master record that
 * is read from a binary stream.
 */
using UnityEngine;
using System.Collections;
using System;
using Samurai.Network;
using System.Collections.Generic;
using System.Linq;


namespace Samurai.App.Common
{
	/// <summary>
	/// くのいち情報
	/// </summary>
	public class cKunoichi
	{
		#region 定数宣言

		/// <summary>疲労からの回復時間（秒）</summary>
		private const int CureTiredSeconds = 7200;

		#endregion

		/// <summary>排他制御用XOR</summary>
		public static int XorMask;

		/// <summary>マスターデータ</summary>
		private cKunoichiData				m_Data;

		/// <summary>Life（排他処理あり）</summary>
		private int							m_Life;
		/// <summary>LifeBase（排他処理あり）</summary>
		private int							m_LifeBase;
		/// <summary>MP（排他処理あり）</summary>
		private int							m_MP;
		/// <summary>経験値</summary>
		private int							m_Exp;
		/// <summary>Spa（温泉）</summary>
		private eSpa						m_Spa;
		/// <summary>日数切れを判定するタイマー</summary>
		private cTime						m_SpaTime;

		/// <summary>疲労が溜まった時間移行のLifeが回復する基準時間</summary>
		private cTime						m_LifeBaseTime;
		/// <summary>疲労が吹き飛ぶ基準時間</summary>
		private cTime						m_TiredBaseTime;

		/// <summary>疲労しているかどうか</summary>
		private bool						m_Tired;

		// Life割合のキャッシュ
		private float						m_LifeRate;

		/// <summary>フィールドイベント中用の変数としても使うので注意</summary>
		private bool						m_InQuest;

		/// <summary>フィールドにおける忍術を取り扱うクラスのインスタンス</summary>
		private Samurai.App.Field.cFieldKunoichiSkill m_FieldKunoichiSkill;

		/// <summary>グレード</summary>
		private int							m_Grade;

		/// <summary>
		/// 装備武器
		/// </summary>
		private cWeapon						m_Weapon;

		/// <summary>
		/// Filled in on first use from cGameManager by each method that needs it, so code that
		/// reads this field directly must do the same null check first.
		/// </summary>
		private cGameParamManager m_ParamManager;
	
		/// <summary>通信マルチプレイ用戦闘ステータス</summary>
		private ArrayList					m_BattleStatusMulti;


		/// <summary>温泉デモ中判定</summary>
		private bool						m_SpaDemo;


		/// <summary>親密度リスト</summary>
		private Dictionary<int, int>  m_IntimacyList = new Dictionary<int, int>();

		/// <summary>装備中のアクセサリ</summary>
		private bool[] m_EquipItems = new bool[6];

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="data">JSONデータ</param>
		public cKunoichi( cKunoichiData data )
		{
			// Grade is still 0 here, so LifeMax and MPMax come from the master base values alone
			// and the kunoichi starts full.
			m_Data = data;
			
			// Life is assigned before LifeBase only for convenience; both are clamped against the
			// same LifeMax, and the Life setter also fills the cached LifeRate.
			Life = LifeMax;
			LifeBase = LifeMax;
			MP = MPMax;
			m_LifeBaseTime = new cTime();
			// This constructor creates the skill helper right away; the other constructor leaves
			// it to the lazy FieldKunoichiSkill getter.
			m_FieldKunoichiSkill = new Samurai.App.Field.cFieldKunoichiSkill( this );
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="param">データ情報</param>
		public cKunoichi( cKunoichiParam param )
		{
			// The master record is looked up by the server ID, so the ID check in update passes
			// when getKunoichiData returns the matching record.
			m_Data = cGameManager.GetInstance().ParamManager.getKunoichiData( (eKunoichi)param.ID );
			m_IntimacyList = new Dictionary<int, int>();
			// All the mutable state comes from update; if update returns false, Life, MP, grade
			// and weapon keep their default values.
			update(param);
		}

		/// <summary>
		/// 排他処理
		/// </summary>
		private int Xor( int count ){ return count ^ XorMask; }

		/// <summary>
		/// 経験値
		/// </summary>
		public int Exp
		{
			set{ m_Exp = value; }
			get{ return m_Exp; }
		}
		/// <summary>
		/// ライフ
		/// </summary>
		public int Life {
			set{
				// Clamps to the range 0 to LifeMax. With a LifeMax of 50, setting 70 stores 50 and
				// setting -5 stores 0.
				if ( value > LifeMax ) {
					value = LifeMax;
				}
				else if ( value < 0 ) {
					value = 0;
				}
				// The value must be stored before the rate is computed, because getLifeRate reads
				// Life back through the mask.
				m_Life = Xor( value );
				// LifeRate is recomputed only here, so a grade change that moves LifeMax doesn't
				// affect LifeRate or ColorDyingFrame until Life is assigned again.
				m_LifeRate = getLifeRate();
			}
			get{ return Xor( m_Life ); }
		}
		/// <summary>
		/// ライフベース
		/// </summary>
		public int LifeBase {
			set{
				if( value > LifeMax ) {
					value = LifeMax;
				}
				else if( value < 0 ) {
					value = 0;
				}
				// LifeBase is the starting point that cure() adds regenerated life to, clamped the
				// same way as Life.
				m_LifeBase = Xor( value );
			}
			get{ return Xor( m_LifeBase ); }
		}
		/// <summary>
		/// ライフ最大
		/// </summary>
		public int LifeMax {
			// Grows linearly with grade. For example, a base of 100, a LifeGrow of 20 and Grade 3
			// give 160.
			get{ return m_Data.Life + m_Data.LifeGrow * Grade; }
		}
		/// <summary>
		/// MP
		/// </summary>
		public int MP{
			set{
				if ( value > MPMax ) {
					value = MPMax;
				}
				else if ( value < 0 ) {
					value = 0;
				}
				// MP is masked like Life but has no cached rate; its upper clamp is MPMax, which
				// follows the same base-plus-growth-per-grade rule.
				m_MP = Xor( value );
			}
			get{ return Xor( m_MP ); }
		}
		/// <summary>
		/// MP最大
		/// </summary>
		public int MPMax
		{
			get{ return m_Data.Mp + m_Data.MpGrow * Grade; }
		}

		/// <summary>Life割合</summary>
		public float LifeRate { get { return m_LifeRate; } }

		/// <summary>
		/// ライフベース管理時間
		/// </summary>
		public cTime LifeBaseTime{ 
			set { 
				m_LifeBaseTime = value; 
			} 
			get { 
				return m_LifeBaseTime; 
			} 
		}

		/// <summary>
		/// 温泉
		/// </summary>
		public eSpa Spa{ 
			set { 
				m_Spa = value; 
			} 
			get { 
				return m_Spa; 
			} 
		}
		/// <summary>
		/// 温泉判定
		/// </summary>
		public cTime SpaTime{ 
			set { 
				m_SpaTime = value; 
			} 
			get { 
				return m_SpaTime; 
			} 
		}

		/// <summary>
		/// グレード
		/// </summary>
		public int Grade {
			set { m_Grade = value; }
			get { return m_Grade; }
		}

		/// <summary>
		/// ステータスブースト取得
		/// </summary>
		public int HPBoost
		{
			get
			{
				// Every boost property follows this pattern: the grade table value plus the
				// matching weapon stat when a weapon is equipped. If no grade data exists, the
				// result is 0 even with a weapon equipped.
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.HP;
				}

				return gradeData.Hp + weaponBoost;
			}
		}
		/// <summary>
		/// Same pattern as HPBoost, using the Mp grade column and the weapon's MP.
		/// </summary>
		public int MPBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.MP;
				}

				return gradeData.Mp + weaponBoost;
			}
		}
		public int AtkBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Atk;
				}

				return gradeData.Pattack + weaponBoost;
			}
		}
		public int DefBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Def;
				}

				return gradeData.Pguard + weaponBoost;
			}
		}

		public int MAtkBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.MAtk;
				}

				return gradeData.Mattack + weaponBoost;
			}
		}
		public int MDefBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.MDef;
				}

				return gradeData.Mguard + weaponBoost;
			}
		}

		public int AtkCrtBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Sp_Atk;
				}

				return gradeData.Pacrt + weaponBoost;
			}
		}
		public int DefCrtBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Sp_Def;
				}

				return gradeData.Pgcrt + weaponBoost;
			}
		}
		
		public int MAtkCrtBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Sp_MAtk;
				}

				return gradeData.Macrt + weaponBoost;
			}
		}
		public int MDefCrtBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Sp_MDef;
				}

				return gradeData.Mgcrt + weaponBoost;
			}
		}

		public int AgiBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Agi;
				}

				return gradeData.Speed + weaponBoost;
			}
		}
		public int LuckBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Luck;
				}

				return gradeData.Luc + weaponBoost;
			}
		}

		public int FaithBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Faith;
				}

				return gradeData.Faith + weaponBoost;
			}
		}
		public int HealBoost
		{
			get
			{
				cKunoichiGradeData gradeData = getGradeData();
				if (gradeData == null) return 0;

				var weaponBoost = 0;
				if (IsWeaponEquip)
				{
					weaponBoost = Weapon.Care;
				}

				return gradeData.Heal + weaponBoost;
			}
		}
		
		/// <summary>
		/// The display values are the raw boosts divided by ten, so a raw 25 shows as 2.5; the same
		/// scaling applies to each *_Disp property below.
		/// </summary>
		public float HPBoost_Disp
		{
			get{ return HPBoost/10f; }
		}
		public float MPBoost_Disp
		{
			get{ return MPBoost/10f; }
		}
		public float AtkBoost_Disp
		{
			get{ return AtkBoost/10f; }
		}
		public float DefBoost_Disp
		{
			get{ return DefBoost/10f; }
		}

		public float MAtkBoost_Disp
		{
			get{ return MAtkBoost/10f; }
		}
		public float MDefBoost_Disp
		{
			get{ return MDefBoost/10f; }
		}
		public float AtkCrtBoost_Disp
		{
			get{ return AtkCrtBoost/10f; }
		}
		public float DefCrtBoost_Disp
		{
			get{ return DefCrtBoost/10f; }
		}

		public float MAtkCrtBoost_Disp
		{
			get{ return MAtkCrtBoost/10f; }
		}
		public float MDefCrtBoost_Disp
		{
			get{ return MDefCrtBoost/10f; }
		}
		public float AgiBoost_Disp
		{
			get{ return AgiBoost/10f; }
		}
		public float LuckBoost_Disp
		{
			get{ return LuckBoost/10f; }
		}

		public float FaithBoost_Disp
		{
			get{ return FaithBoost/10f; }
		}
		public float HealBoost_Disp
		{
			get{ return HealBoost/10f; }
		}

		/// <summary>
		/// 能力値プロパティ
		/// </summary>
		public eKunoichi ID	{ get { return m_Data.ID; } }
		public string Name { get { return m_Data.Name; } }
		public string NameAlphabet {  get { return m_Data.NameAlphabet; } }
		public eElement Element  {  get { return m_Data.Element; } }
		public float Scale { get { return m_Data.Scale; } }
		public eWeaponType WeaponType { get { return m_Data.WeaponType; } }
		public eWeaponType WeaponEquipType { get { return m_Data.WeaponEquipType; } }
		public bool Tired { 
			get { return m_Tired; } 
			set {
			}
		}
		public eKunoichiPursuit Pursuit { get { return m_Data.Pursuit; } }
		/// <summary>
		/// 指定された番号に対応する実装スキルが、現在使える状態にあるかどうかを得る用
		/// </summary>
		public eKunoichiSkill getSkill( int index )
		{
			// A skill slot unlocks when the current grade reaches the level that the master data
			// gives for that slot; a locked slot reads as None.
			if ( Grade >= m_Data.getSkillLevel( index ) )
			{
				return m_Data.getSkill( index );
			}
			else
			{
				return eKunoichiSkill.None;
			}
		}
		public int getFieldSkillNum()
		{
			int num = 0;
			// Counts field skills from HomeSkillMax upward and stops at the first None, so only a
			// contiguous run of unlocked slots is counted.
			for ( int i = cKunoichiData.HomeSkillMax; i < cKunoichiData.SkillMax; ++i ) 
			{
				if ( getSkill( i ) != eKunoichiSkill.None )
				{
					num++;
				}
				else
				{
					break;	// 単純に穴開き対策
				}
			}
			return num;
		}
		/// <summary>
		/// 指定された番号に対応する実装スキルが、現在使える状態にあるかどうかを得る用
		/// </summary>
		public eKunoichiCommand getCommand( int index )
		{
			// 6番目の奥義だけグレードを超えてでも取得させるようにする
			if ( index == 6 ) { return eKunoichiCommand.No001; }
			// Besides the grade gate, indexes outside 0 to CommandMax-1 return None rather than
			// reaching the master data.
			if ( index >= 0 && index < cKunoichiData.CommandMax && Grade >= m_Data.getCommandLevel( index ) ) 
			{
				return m_Data.getCommand( index );
			}
			else
			{
				return eKunoichiCommand.None;
			}
		}
		public int getCommandNum()
		{
			int num = 0;
			// Like getFieldSkillNum, this counts only the leading run of available commands,
			// starting from slot 0.
			for ( int i = 0; i < cKunoichiData.CommandMax; ++i ) 
			{
				if ( getCommand( i ) != eKunoichiCommand.None ) { 
					num++; 
				} else { 
					break; // 単純に穴開き対策
				}
			}
			return num;
		}
		/// <summary>
		/// バトルの最大６番号と今のシステムを合致させたのでその時のみ利用される関数
		/// </summary>
		public eKunoichiCommand getCommandFromBattle( int index )
		{
			// Battle slots are shifted by two: slot 0 is always No001, slot 1 is Max, and slot n ≥
			// 2 maps to command slot n-2. For example, battle slot 3 returns command slot 1 if the
			// grade meets its level.
			if ( index == 0 ) { return eKunoichiCommand.No001; }
			if ( index == 1 ) { return eKunoichiCommand.Max; }// とりあえず、箒目用
			if ( index >= 2 && index < 2 + cKunoichiData.CommandMax && Grade >= m_Data.getCommandLevel( index-2 ) ) 
			{
				return m_Data.getCommand( index-2 );
			}
			else
			{
				return eKunoichiCommand.None;
			}
		}
		public int getCommandIndex( eKunoichiCommand cmd )
		{
			// Searches the slots through getCommand, so a command that is locked by grade is not
			// found and gives -1, the same as None or an unknown command.
			if ( cmd == eKunoichiCommand.None ) { return -1; }
			for ( int i = 0; i < cKunoichiData.CommandMax; ++i ) 
			{
				if ( cmd == getCommand( i ) ) { return i; }
			}
			return -1;
		}
		public int getCommandIndex( cKunoichiCommandData data )
		{
			// A null record gives -1; otherwise the lookup goes by the record's ID.
			if ( data == null ) { return -1; }
			return getCommandIndex( data.ID );
		}

		/// <summary>
		/// フィールドくのいち忍術のインスタンスを取得する
		/// </summary>
		public Samurai.App.Field.cFieldKunoichiSkill FieldKunoichiSkill
		{
			set
			{
				m_FieldKunoichiSkill = value;
			}

			get
			{
				// Created lazily, so the getter never returns null even if null was assigned
				// through the setter.
				if (m_FieldKunoichiSkill == null)
				{
					m_FieldKunoichiSkill = new Samurai.App.Field.cFieldKunoichiSkill(this);
				}

				return m_FieldKunoichiSkill;
			}
		}

		/// <summary>
		/// フィールドイベント中
		/// </summary>
		public bool InQuest { get { return m_InQuest; } set { m_InQuest = value; } }

		/// <summary>パラメータ初期化</summary>
		public void initializeParam(){
			// Resets the field skill state, clears the quest/event flag and refills MP; Life is
			// not touched.
			FieldKunoichiSkill.initialize();
			m_InQuest = false;
			MP = MPMax;
		}
		/// <summary>コンティニュー後にMPのみ回復する</summary>
		public void addContinueMp(){
			MP = MPMax;
		}

		/// <summary>マスターデータ</summary>
		public cKunoichiData Data
		{
			get{ return m_Data; }
		}
		/// <summary>クローンを作る</summary>
		public cKunoichi clone(){
			// Only the master data is carried over, so the copy starts at Grade 0 with full Life
			// and MP, no weapon, no intimacy entries and no accessory flags. It shares the master
			// record, and with it the atlases.
			cKunoichi cKunoichi = new cKunoichi( m_Data );
			return cKunoichi;
		}
		/// <summary>計算後のLife割合</summary>
		private float getLifeRate()
		{
			// Reads Life live rather than the cached m_LifeRate.
			float lifeRate = ( float )Life / ( float )LifeMax;
			return lifeRate;
		}

		/// <summary>
		/// 戦闘中に使用した忍術を通知する
		/// </summary>
		public void feedbackBattleKunoichiSkill()
		{
			FieldKunoichiSkill.feedbackBattleKunoichiSkill();
		}

		/// <summary>
		/// 最後に使用した忍術に掛かる消費率補正を取得する
		/// </summary>
		public float getKunoichiSkillEnergyDrainLevelRate()
		{
			return FieldKunoichiSkill.getEnergyDrainRate();
		}

		public bool GetEnableSortie()
		{
			bool isEnableSortie = true;
			// Sortie is refused below a quarter of max life. With a LifeMax of 200, a Life of 49
			// gives 0.245 and is refused, while 50 gives exactly 0.25 and is allowed.
			if (getLifeRate() < 0.25f)
			{
				isEnableSortie = false;
			}

			return isEnableSortie;
		}
		public void SetIntimacy(cIntimateParam param) {
			// The two arrays are read in parallel by index. An ID already in the list makes
			// Dictionary.Add throw, so this is meant for a list that is still empty.
			for(int i = 0; i<param.SamuraiUniqueID.Length; i++) {
				int id = param.SamuraiUniqueID[i];
				uint intimate = param.Intimate[i];
				m_IntimacyList.Add(id, (int)intimate);
			}
		}

		public void UpdateIntimacy(eSamurai uniqueId, int intimate) {
			// Inserts the ID if it is new and overwrites it otherwise, so repeated updates never
			// throw.
			if( !m_IntimacyList.ContainsKey((int)uniqueId) ) {
				m_IntimacyList.Add((int)uniqueId, intimate);
				return;
			}

			m_IntimacyList[(int)uniqueId] = intimate;
		}
		/// <summary>
		/// 親密度を取得する
		/// </summary>
		public int GetIntimacy (eSamurai uniqueId) {
			// -1 marks a samurai with no intimacy entry; stored values come from the uint server
			// field, so -1 is kept apart from them.
			if (!m_IntimacyList.ContainsKey((int)uniqueId)) {
				return -1;
			}
			return m_IntimacyList[(int)uniqueId];
		}

		/// <summary>
		/// 親密度レベルをマネージャから取得する
		/// </summary>
		public int GetIntimacyLevel(eSamurai uniqueId)
		{
			if (!m_IntimacyList.ContainsKey((int)uniqueId))
			{
				return -1;
			}

			if (m_ParamManager == null)
			{
				m_ParamManager = cGameManager.GetInstance().ParamManager;
			}

			int intimacy = m_IntimacyList[(int)uniqueId];
			// The raw intimacy value is mapped to a table row through the parameter manager, and
			// only that row's Level is returned.
			cIntimateData intimateData = m_ParamManager.getIntimateDataFromNum((uint)intimacy);

			return intimateData.Level;
		}

		/// <summary>
		/// 親密度に登録されたユニークIDのリストを返す
		/// </summary>
		public int[] GetIntimacyUniqueIds() {
			if (m_IntimacyList == null) {
				return null;
			}

			// The keys come back in dictionary enumeration order, and that order is not sorted.
			return m_IntimacyList.Select (x => x.Key).ToArray();
		}

		/// <summary>
		/// 武器
		/// </summary>
		public cWeapon Weapon { get { return m_Weapon; } set { m_Weapon = value; } }

		/// <summary>
		/// アクセサリの取得
		/// </summary>
		public eEquipItem getEquipItem(int slot) {
			if (m_ParamManager == null) {
				m_ParamManager = cGameManager.GetInstance().ParamManager;
			}
			// The accessory in each slot depends on the current grade: grade data gives a
			// composition list, and the list gives the item for the slot.
			cKunoichiGradeData gradeData = m_ParamManager.getKunoichiGradeData(this);
			cEquipCompData compData = m_ParamManager.getEquipCompData((eEquipComp)gradeData.Complist);
			return compData.getItem(slot);		
		}

		/// <summary>
		/// アクセサリの装備判定
		/// </summary>
		public bool IsEquipAccessory(int slot) {
			// Indexes the flag array directly, so a slot outside the array throws; setEquipItem,
			// by contrast, ignores indexes outside 0 to 5.
			return m_EquipItems[slot];
		}

		/// <summary>
		/// アクセサリの装備状態を設定する
		/// </summary>
		public void setEquipItem(int index, bool enable) {
			if (0 <= index && index < 6) {
				m_EquipItems[index] = enable;
			}
		}

		/// <summary>
		/// グレードアップ
		/// </summary>
		public void setEquipComp() {
			// Raises the grade and clears the six accessory flags so that the next grade's set
			// starts empty. Life is not re-clamped or refreshed here.
			m_Grade++;
			Array.Clear(m_EquipItems, 0, 6);
		}

		/// <summary>
		/// グレードアップ可能か
		/// </summary>
		public bool canGradeUp() {
			if (m_ParamManager == null) {
				m_ParamManager = cGameManager.GetInstance().ParamManager;
			}

			var gradeUpFg = m_ParamManager.GetGradeMax(this) > this.Grade;

			// Requires every flag in the array to be set and the grade to be below the maximum
			// from the parameter manager. The array may be the one received in update, so its
			// length follows the server data.
			return m_EquipItems.Where(x => x == false).Count() == 0 && gradeUpFg;
		}

		/// <summary>
		/// グレードデータの取得
		/// </summary>
		public cKunoichiGradeData getGradeData() {
			if (m_ParamManager == null) {
				m_ParamManager = cGameManager.GetInstance().ParamManager;
			}

			return m_ParamManager.getKunoichiGradeData(this);
		}

		/// <summary>
		/// マルチプレイステータスを取得する
		/// </summary>
		public ArrayList BattleStatusMulti
		{
			set { m_BattleStatusMulti = value; }
			get { return m_BattleStatusMulti; }
		}

		/// <summary>
		/// 温泉デモ中判定
		/// </summary>
		public bool SpaDemo
		{
			set { m_SpaDemo = value; }
			get { return m_SpaDemo; }
		}

		/// <summary>
		/// 能力の回復
		/// </summary>
		/// <returns>満タンまでの秒数</returns>
		public int cure()
		{
			
			// Stays 0 when neither branch below sets it, so 0 means either full life or no pending
			// timer.
			int tiredNextTime  = 0;
			
			if (m_ParamManager == null) {
				m_ParamManager = cGameManager.GetInstance().ParamManager;
			}

			if (Tired) {
				cTime current = m_ParamManager.GameServer.Time;
				
				// While tired, regeneration waits until CureTiredSeconds (two hours) have passed
				// since the tired base time. Before that, the return value is the remaining wait.
				TimeSpan tiredNextSpan = current.diff( m_TiredBaseTime );
				Int32 tireSeconds = (Int32)tiredNextSpan.TotalSeconds;
				if (tireSeconds < CureTiredSeconds ) {
					tiredNextTime = CureTiredSeconds - tireSeconds;
				}
				else {
					// After the wait, the life base time moves to the moment the tiredness ended,
					// so regeneration is counted from that point rather than from the old base.
					cTime nextTime = new cTime(m_TiredBaseTime);
					nextTime.add(0,0,0,CureTiredSeconds);
					m_LifeBaseTime = nextTime;
					Tired = false;
				}
			}
			
			if (Life!=LifeMax) {
				// Regeneration runs when not tired, or while in a spa even if tired; the spa also
				// sets the amount gained per tick.
				if (Tired==false || Spa!=eSpa.None) {
					int cureRate = m_ParamManager.Spa.getCureRate(Spa);
					cTime current = m_ParamManager.GameServer.Time;
					TimeSpan diff = current.diff( m_LifeBaseTime );
					int totalSeconds = (int)diff.TotalSeconds;
					// Life is rebuilt from LifeBase every time, so calling this repeatedly at the
					// same moment gives the same result. For example, with ticks of 300 s, a rate
					// of 1, a LifeBase of 40 and 1000 s elapsed, Life becomes 43. The setter
					// clamps the result to LifeMax.
					Life = LifeBase+( totalSeconds/m_ParamManager.KunoichiLifeRecover )*cureRate;
					if (Tired==false && Life!=LifeMax) {
						// Seconds until the next tick: in the example above, 300 - 1000 % 300 =
						// 200.
						tiredNextTime = m_ParamManager.KunoichiLifeRecover-( totalSeconds%m_ParamManager.KunoichiLifeRecover );
					}
				}
			}
			
			return tiredNextTime;
		}

		/// <summary>
		/// fullLifeの残り時間 
		/// </summary>
		/// <returns>fullLifeの残り時間（秒）.</returns>
		public int FullLifeTime()
		{
			if (m_ParamManager == null) {
				m_ParamManager = cGameManager.GetInstance().ParamManager;
			}
			//fullLifeになる回数
			int fullLifeCount = LifeMax - Life -1;
			//現状のLifeが変化するのに掛かる時間(秒)
			int seconds = fullLifeCount * m_ParamManager.KunoichiLifeRecover;
			//次の変化する時間
			seconds += cure();
			return seconds;
		}

		/// <summary>
		/// くのいちのライフ情報を更新	
		/// </summary>
		/// <param name="life">Life.</param>
		/// <param name="lifeAt">Life at.</param>
		public void updateLife(uint life, string lifeAt){
			// Sets LifeBase and Life to the same server value and resets the time base, so the
			// next cure() counts regeneration from lifeAt.
			int tmpLife = (int)life;
			LifeBase = tmpLife;
			Life = tmpLife;
			LifeBaseTime = new cTime(lifeAt);
		}

		/// <summary>
		/// 永続情報とくのいち情報のUpdate
		/// </summary>
		public bool update( Samurai.Network.cKunoichiParam param )
		{
			// A missing master record or a different ID leaves every field unchanged and returns
			// false.
			if ( m_Data == null ) { return false; }
			if ( (uint)m_Data.ID != param.ID ) { return false; }
			
			// LifeBase is set before Life on purpose: Life's setter caches LifeRate, and both
			// clamp to LifeMax, which uses the record's Grade assigned just below.
			this.m_Grade = param.Grade;
			int tmpLife = (int)param.Life;
			LifeBase = tmpLife;
			Life = tmpLife;
			LifeBaseTime = new cTime(param.LifeAt);
			m_Exp = 0;
			m_Tired = false;
			m_TiredBaseTime = null;
			m_Spa = (eSpa)param.Spa;
			// The flag array is taken from the server record itself, replacing the six-slot array.
			m_EquipItems = param.Equip;
			
			if (m_ParamManager == null) {
				m_ParamManager = cGameManager.GetInstance().ParamManager;
			}
			
			if (Spa!=eSpa.None) {
				// The spa end time is the number of ticks needed to fill up, rounded up, times the
				// tick length, added to the life base time. For example, with a LifeMax of 100, a
				// Life of 70 and a rate of 4, 7.5 rounds up to 8 ticks; with 300 s per tick that
				// gives 2400 s.
				double seconds = (double)(LifeMax-Life)/(double)m_ParamManager.Spa.getCureRate( Spa );
				int time = (int)System.Math.Ceiling(seconds);
				int spaSeconds = time*m_ParamManager.KunoichiLifeRecover;
				SpaTime = new cTime( LifeBaseTime );
				// add changes the object that SpaTime returns, so the offset is applied to the new
				// copy, not to LifeBaseTime.
				SpaTime.add(0,0,0,spaSeconds);
			} else {
				m_SpaTime = new cTime();
			}

			if ( param.Weapon != 0 ) {
				// A weapon serial of 0 means none. If the serial isn't in the player's weapon
				// list, the weapon ends up null.
				this.m_Weapon = m_ParamManager.Player.KunoichiWeaponList.FirstOrDefault(x => x.Serial == param.Weapon);

				if(this.m_Weapon != null) {
					this.m_Weapon.Equip = true;
				}
			}
			else {
				this.m_Weapon = null;
			}

			return true;
		}

		/// <summary>
		/// アトラスの読み込み
		/// </summary>
		/// <param name="DLCDownloadMode"></param>
		public IEnumerator loadAtlas(bool DLCDownloadMode = false){
			// Runs the master data's loader as a coroutine and waits for it to finish. Atlases
			// belong to the shared master record, so each cKunoichi built on the same record sees
			// the same atlas. The load, release and get methods below all forward to it the same
			// way.
			yield return cGameManager.StartCoroutine(m_Data.loadAtlas(DLCDownloadMode));
		}

		/// <summary>
		/// アトラスの破棄
		/// </summary>
		public void releaseAtlas(){
			m_Data.releaseAtlas();
		}

		public UIAtlas getAtlas(){
			return m_Data.getAtlas();
		}

		public Vector2 getAtlasSize(string key){
			return m_Data.getAtlasSize(key);
		}

		public IEnumerator loadThumbAtlas(bool DLCDownloadMode = false){
			yield return cGameManager.StartCoroutine(m_Data.loadThumbAtlas(DLCDownloadMode));
		}
		
		public void releaseThumbAtlas(){
			m_Data.releaseThumbAtlas();
		}
		
		public UIAtlas getThumbAtlas(){
			return m_Data.getThumbAtlas();
		}
		
		public Vector2 getThumbAtlasSize(string key){
			return m_Data.getThumbAtlasSize(key);
		}
		
		public IEnumerator loadMarkAtlas(bool DLCDownloadMode = false){
			yield return cGameManager.StartCoroutine(m_Data.loadMarkAtlas(DLCDownloadMode));
		}
		
		public void releaseMarkAtlas(){
			m_Data.releaseMarkAtlas();
		}
		
		public UIAtlas getMarkAtlas(){
			return m_Data.getMarkAtlas();
		}
		
		public Vector2 getMarkAtlasSize(string key){
			return m_Data.getMarkAtlasSize(key);
		}
		
		public IEnumerator loadMarkBlurAtlas(bool DLCDownloadMode = false){
			yield return cGameManager.StartCoroutine(m_Data.loadMarkBlurAtlas(DLCDownloadMode));
		}
		public void releaseMarkBlurAtlas(){
			m_Data.releaseMarkBlurAtlas();
		}
		
		public UIAtlas getMarkBlurAtlas(){
			return m_Data.getMarkBlurAtlas();
		}

		public IEnumerator loadSpaAtlas(bool DLCDownloadMode = false){
			yield return cGameManager.StartCoroutine(m_Data.loadSpaAtlas(DLCDownloadMode));
		}
		
		public void releaseSpaAtlas(){
			m_Data.releaseSpaAtlas();
		}
		
		public UIAtlas getSpaAtlas(){
			return m_Data.getSpaAtlas();
		}
		
		public Vector2 getSpaAtlasSize(string key){
			return m_Data.getSpaAtlasSize(key);
		}

		public IEnumerator loadPursuitAtlas(bool DLCDownloadMode = false){
			yield return cGameManager.StartCoroutine(m_Data.loadPursuitAtlas(DLCDownloadMode));
		}
		
		public void releasePursuitAtlas(){
			m_Data.releasePursuitAtlas();
		}
		
		public UIAtlas getPursuitAtlas(){
			return m_Data.getPursuitAtlas();
		}
		
		public Vector2 getPursuitAtlasSize(string key){
			return m_Data.getPursuitAtlasSize(key);
		}

		public void AddReferenceAtlas()
		{
			// The reference methods forward to the master record, which holds the atlas state for
			// every instance that shares it.
			m_Data.AddReferenceAtlas();
		}
		public void AddReferenceThumbAtlas()
		{
			m_Data.AddReferenceThumbAtlas();
		}
		public void AddReferenceMarkAtlas()
		{
			m_Data.AddReferenceMarkAtlas();
		}
		public int LifePercent { 
			get { 
				// Uses integer math with the multiply first, so the result is truncated. For
				// example, a Life of 33 and a LifeMax of 120 give 3300 / 120 = 27.
				return 100*Life/LifeMax; 
			} 
		}
		public Color ColorDyingFrame { 
			get { 
				// Reads the cached rate. At zero life the frame is fully opaque white; otherwise
				// alpha drops in steps of 0.1 life, from 0.7 below 10% to fully clear at 50% and
				// above. For example, a rate of 0.15 gives 0.55.
				if (m_LifeRate<=0) {
					return Color.white;
				} else if (m_LifeRate<0.1f) {
					return new Color(1,1,1,0.7f);
				} else if (m_LifeRate<0.2f) {
					return new Color(1,1,1,0.55f);
				} else if (m_LifeRate<0.3f) {
					return new Color(1,1,1,0.4f);
				} else if (m_LifeRate<0.4f) {
					return new Color(1,1,1,0.25f);
				} else if (m_LifeRate<0.5f) {
					return new Color(1,1,1,0.1f);
				} else {
					return new Color(1,1,1,0);
				}
			} 
		}

		public bool IsWeaponEquip { get { return this.Weapon != null; } }
		/// <summary>
		/// 武器がないときは便宜上 0が返ってくる
		/// </summary>
		public uint WeaponSerial { get { return !IsWeaponEquip ? 0 : Weapon.Serial; } }

		public void setWeapon(cWeapon weapon){
			// The old weapon is always marked unequipped first, so passing null or a weapon of the
			// wrong type leaves the kunoichi with no weapon.
			if(m_Weapon != null){
				m_Weapon.Equip = false;
			}

			// A weapon whose type differs from WeaponEquipType is treated as null rather than
			// equipped.
			if(weapon != null && weapon.Type != this.WeaponEquipType){
				weapon = null;
			}

			this.m_Weapon = weapon;

			if(m_Weapon != null){
				m_Weapon.Equip = true;
			}
		}
	}


	/// <summary>
	/// くのいちコマンド情報
	/// </summary>
	public class cKunoichiCommand
	{
		/// <summary>コマンド情報</summary>
		private cKunoichiCommandData		m_Data;
		/// <summary>ターン数</summary>
		private int							m_Turn;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cKunoichiCommand( cKunoichiCommandData data )
		{
			// Copies the master record, so changes to this instance's data do not reach the shared
			// table.
			m_Data = new cKunoichiCommandData( data );
			m_Turn = m_Data.ActiveTurn;
			if ( m_Turn == 0 )
			{
				// An ActiveTurn of 0 becomes -1, which Update never decrements, so such a command
				// never reports expiry.
				m_Turn = -1;
			}
		}

		/// <summary>
		/// コマンド情報
		/// </summary>
		public cKunoichiCommandData Data
		{
			get{ return m_Data; }
		}

		/// <summary>
		/// ターン数
		/// </summary>
		public int Turn
		{
			get{ return m_Turn; }
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public bool Update()
		{
			// Counts down only positive turns. With an ActiveTurn of 2, the first call gives 1 and
			// false, the second gives 0 and true, and later calls keep returning true.
			if ( m_Turn > 0 )
			{
				m_Turn--;
			}
			if ( m_Turn == 0 )
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// くのいちコマンドマスター
	/// </summary>
	public class cKunoichiCommandData
	{
		/// <summary>ID</summary>
		private eKunoichiCommand			m_ID;
		/// <summary>名前</summary>
		private string						m_Name;
		/// <summary>行動アイコン</summary>
		private eCommandActionIcon					m_CommandActionIcon;
		/// <summary>属性</summary>
		private eElement					m_Element;
		/// <summary>消費MP</summary>
		private ushort						m_MP;
		/// <summary> 効果種別 </summary>
		private eKunoichiCommandEffect		m_KunoichiCommandEffect;
		/// <summary>射程</summary>
		private eAttackRange				m_Range;
		/// <summary>効果ターン数</summary>
		private ushort						m_ActiveTurn;
		/// <summary>パラメータ（ダメージ値／持続ターン／回避率／クリ率／クリ倍率／等）</summary>
		private ushort						m_Param;
		/// <summary>解説文</summary>
		private string						m_Flavor;
		/// <summary>特従種族</summary>
		private eElement					m_TargetElement;
		/// <summary>特従性別</summary>
		private eSex						m_TargetSex;
		/// <summary>追加アイコンID</summary>
		private ushort						m_ExtraIcon;
		/// <summary>効果レベル（効果が変わるとき使用）</summary>
		private ushort						m_EffectLevel;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cKunoichiCommandData( cKunoichiCommandData data = null )
		{
			// ExtraIcon and EffectLevel are copied along with the other fields.
			if ( data == null ) return;
			// A null argument leaves every field at its default, which is what load expects before
			// it fills the record.
			m_ID             = data.ID;
			m_Name           = data.Name;
			m_CommandActionIcon = data.Icon;
			m_Element        = data.Element;
			m_MP             = data.MP;
			m_KunoichiCommandEffect = data.KunoichiCommandEffect;
			m_Range          = data.Range;
			m_ActiveTurn     = data.ActiveTurn;
			m_Param          = data.Param;
			m_Flavor         = data.Flavor;
			m_TargetElement  = data.TargetElement;
			m_TargetSex      = data.TargetSex;
			m_ExtraIcon      = data.ExtraIcon;
			m_EffectLevel    = data.EffectLevel;
		}
		/// <summary>ID</summary>
		public eKunoichiCommand ID { 
			set { 
				m_ID = value;
				// Max is the ID that getCommandFromBattle returns for battle slot 1; setting it
				// also forces the item action icon.
				if ( value == eKunoichiCommand.Max ) {
					m_CommandActionIcon = eCommandActionIcon.Item;
				}
			}
			get { return m_ID; } }
		/// <summary>名前</summary>
		public string Name { get{ return m_Name; } }
		/// <summary>行動アイコン時の番号</summary>
		public eCommandActionIcon Icon { get{ return m_CommandActionIcon; } }
		/// <summary>属性</summary>
		public eElement Element { get{ return m_Element; } }
		/// <summary>消費MP</summary>
		public ushort MP { get{ return m_MP; } }
		/// <summary>効果種別</summary>
		public eKunoichiCommandEffect KunoichiCommandEffect { get{ return m_KunoichiCommandEffect; } }
		/// <summary>射程</summary>
		public eAttackRange Range { get{ return m_Range; } }
		/// <summary>効果ターン数</summary>
		public ushort ActiveTurn { get{ return m_ActiveTurn; } }
		/// <summary>パラメータ（ダメージ値／持続ターン／回避率／クリ率／クリ倍率／等）</summary>
		public ushort Param { get{ return m_Param; } }
		/// <summary>解説文</summary>
		public string Flavor { get{ return m_Flavor; } }
		/// <summary>特従種族</summary>
		public eElement TargetElement { get{ return m_TargetElement; } }
		/// <summary>特従性別</summary>
		public eSex TargetSex { get{ return m_TargetSex; } }
		/// <summary>追加アイコンID</summary>
		public ushort ExtraIcon { get{ return m_ExtraIcon; } }
		/// <summary>効果レベル（効果が変わるとき使用）</summary>
		public ushort EffectLevel { get{ return m_EffectLevel; } }

		/// <summary>
		/// 解析
		/// </summary>
		public void load( eKunoichiCommand id, cBinaryReader reader )
		{
			m_ID             = id;
			// The name and flavor come from the text table, not the stream; the key holds the ID
			// padded to three digits, so ID 7 reads CommonKunoichiCommandName007.
			m_Name           = Text.Get( string.Format( "CommonKunoichiCommandName{0:000}", (int)m_ID ) );
			// Eleven ushort fields are read in a fixed order, with the text lookups in between
			// reading nothing, so this order must match the binary layout exactly; any shift
			// misreads every later field.
			m_CommandActionIcon         = ( eCommandActionIcon )reader.getUShort();
			m_Element        = ( eElement )reader.getUShort();
			m_MP             = ( ushort )reader.getUShort();
			m_KunoichiCommandEffect = ( eKunoichiCommandEffect )reader.getUShort();
			m_Range          = ( eAttackRange )reader.getUShort();
			m_ActiveTurn     = ( ushort )reader.getUShort();
			m_Param          = ( ushort )reader.getUShort();
			m_Flavor         = Text.Get( string.Format( "CommonKunoichiCommandFlavor{0:000}", (int)m_ID ) );
			m_TargetElement  = ( eElement )reader.getUShort();
			m_TargetSex      = ( eSex )reader.getUShort();
			m_ExtraIcon      = ( ushort )reader.getUShort();
			m_EffectLevel    = ( ushort )reader.getUShort();
		}
	}

}
