/*
 * Holds one enemy's static definition, filled from binary data by load: stats, element tables,
 * action lists, three HP-banded turn tables and figure ids. Stats and the element and status
 * values are kept XORed with XorMask and decoded by each getter; Exp and the other fields are kept
 * plain. The class also builds resource paths from Figure, Element and Figure_sub. It
 * reference-counts two UI atlases that cEnemy instances built on the same record share through
 * load and release pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
	//
	// ゲーム中の各インスタンスが保持する具体的なデータのクラス
	//
	public class cEnemyData
	{
		/// <summary>
		/// The masked fields read back correctly only while this matches the mask in force when
		/// load ran.
		/// </summary>
		public static int XorMask;
		public static int EnemyActionMax = 6; // 行動パターンの数
		/// <summary>
		/// Length of each of the three turn tables; getTurn wraps any index into this range,
		/// negatives included, so -3 becomes 7 and 23 becomes 3.
		/// </summary>
		public static int TurnMax = 10; // ターンの数
		public static int EnemySkillMax = 2; // 敵スキルの数
		public static int WeakElementMax = 8; // 弱点属性の数
		public static int Count = 3001; // データの数

		// HPレートの境界
		public static float HpRateUpper = 0.6f;
		/// <summary>
		/// Shared with cEnemy.checkHPRateStep: a rate of at least the upper bound uses m_Turn, at
		/// least the lower bound uses m_TurnA, and anything lower uses m_TurnB.
		/// </summary>
		public static float HpRateLower = 0.3f;
		
		// リソース
		private int m_AtlasRefer = 0;
		/// <summary>
		/// The int beside each atlas counts outstanding load and AddReference calls, kept apart
		/// from the asset's own reference count.
		/// </summary>
		private cUIAtlas m_AtlasAsset;
		private int m_ThumbAtlasRefer = 0;
		private cUIAtlas m_ThumbAtlasAsset;
		
		private ushort m_SortNo; // 敵ソート用番号
		
		private eEnemy m_ID; // ID
		private string m_Name; // 名前
		private eBossEnemy m_Boss; // ボスフラグ
		private eElement m_Element; // 属性
		
		// 演出データ
		private eEnemyFigure m_Figure; // 敵ID
		private int m_Figure_sub; // 男女フラグ男:0 女:1
		private int m_Figure_samurai;
		private int m_Figure_weapon;

		// 基礎パラメータ
		// XOR処理されている点に注意
		private int m_HPMax;
		private int m_MPMax;
		private int m_Atk;
		private int m_Def;
		private int m_MAtk;
		private int m_MDef;
		private int m_Agi;
		private int m_Luck;
		private int m_Faith;
		private int m_Care;
		private int m_Sp_Atk;
		private int m_Sp_Def;
		private int m_Sp_MAtk;
		private int m_Sp_MDef;
		private int m_Exp; // 経験値
		
		// ダウン判定用に使用 各技が属性IDに対してダウンフィールドに指定された値を持っていたら、判定が入る
		private bool[] m_WeakElement = new bool[WeakElementMax];

		private eEnemyAction[] m_EnemyAction = new eEnemyAction[EnemyActionMax]; // 行動パターン
		
		// 行動パターン
		private eEnemyAction[] m_Turn = new eEnemyAction[TurnMax]; // ターン
		private eEnemyAction[] m_TurnA = new eEnemyAction[TurnMax];		// ターン(HP中)
		private eEnemyAction[] m_TurnB = new eEnemyAction[TurnMax];		// ターン(HP低)
		
		private int m_ActCycle;	// 行動周期
		private float m_Scale;	// 描画時のスケール
		
		private eEnemySkill[] m_EnemySkill = new eEnemySkill[EnemySkillMax]; // 特殊アクション

		// 属性耐性
		private int[] m_ResistElement = new int[WeakElementMax];
		// 属性吸収
		private int[] m_AbsorptionElement = new int[WeakElementMax];
		// 属性反射
		private int[] m_ReflexElement = new int[WeakElementMax];
		
		// 補助効果耐性
		private int[] m_AntiStatus = new int[15]; // 数は[eAntiStatus.Freeze]の数
		
		private eWeaponType m_WeaponType; // 武器
		
		// 一時的に数値をxorする
		private int Add(int param, int count )
		{
			int param_ret = ((param ^ XorMask) + count) ^ XorMask;
			
			return param_ret;
		}
		
		private int Xor(int count )
		{
			int param = count ^ XorMask;
			
			return param;
		}
		
		// ID
		public eEnemy ID {
			get {
				return m_ID;
			}
		}
		
		// Name
		public string Name {
			get {
				return m_Name;
			}
		}
		
		// Boss
		public eBossEnemy Boss {
			get {
				return m_Boss;
			}
		}

		// Element
		public eElement Element {
			get {
				return m_Element;
			}
		}

		// 演出データ
		public eEnemyFigure Figure {
			get {
				return m_Figure;
			}
		}
		
		public int Figure_sub {
			get {
				return m_Figure_sub;
			}
		}
		
		public eSamurai Figure_samurai {
			get {
				return (eSamurai)m_Figure_samurai;
			}
		}
		
		public eWeapon Figure_weapon {
			get {
				return (eWeapon)m_Figure_weapon;
			}
		}

		// HPMax
		public int HPMax {
			get {
				return Xor( m_HPMax );
			}
		}
		
		// MPMax
		public int MPMax {
			get {
				return Xor( m_MPMax );
			}
		}

		// Atk
		public int Atk {
			get {
				return Xor( m_Atk );
			}
		}

		// Def
		public int Def {
			get {
				return Xor( m_Def );
			}
		}

		// MAtk
		public int MAtk {
			get {
				return Xor( m_MAtk );
			}
		}

		// MDef
		public int MDef {
			get {
				return Xor( m_MDef );
			}
		}

		// Agi
		public int Agi {
			get {
				return Xor( m_Agi );
			}
		}

		// Luck
		public int Luck {
			get {
				return Xor( m_Luck );
			}
		}

		// Faith
		public int Faith {
			get {
				return Xor( m_Faith );
			}
		}

		// Care
		public int Care {
			get {
				return Xor( m_Care );
			}
		}

		// Sp_Atk
		public int Sp_Atk {
			get {
				return Xor( m_Sp_Atk );
			}
		}

		// Sp_Def
		public int Sp_Def {
			get {
				return Xor( m_Sp_Def );
			}
		}

		// Sp_MAtk
		public int Sp_MAtk {
			get {
				return Xor( m_Sp_MAtk );
			}
		}

		// Sp_MDef
		public int Sp_MDef {
			get {
				return Xor( m_Sp_MDef );
			}
		}

		// 経験値
		public int Exp {
			get {
				return m_Exp;
			}
		}
		
		// 行動周期
		public int ActCycle {
			get {
				return m_ActCycle;
			}
		}
		
		// 描画用のデータ
		public float Scale {
			get {
				return m_Scale;
			}
		}

		// 武器タイプ
		public eWeaponType WeaponType {
			get {
				return m_WeaponType;
			}
		}
		
		// ソート用番号
		public ushort SortNo {
			get {
				return m_SortNo;
			}
		}
		
		// 弱点属性取得
		public bool[] WeakElement {
			get {
				// Returns the live array, so a caller's writes change this record.
				return m_WeakElement;
			}
		}
		
		// 指定属性に対する耐性の取得
		public int getResistElement(eElement e)
		{
			int index = (int)e;
			// The element id indexes an 8-slot array; an id of 8 or more throws
			// IndexOutOfRangeException.
			return Xor( m_ResistElement[ index ] );
		}
		
		// 指定属性に対するドレイン率の取得
		public int getAbsorptionElement(eElement e)
		{
			int index = (int)e;
			return Xor( m_AbsorptionElement[ index ] );
		}
		
		// 指定属性に対する反射率の取得
		public int getReflexElement(eElement e)
		{
			int index = (int)e;
			return Xor( m_ReflexElement[ index ] );
		}

		// 状態への耐性値を取得する
		public int getAntiStatus(eAntiStatus st)
		{
			int index = (int)st;
			// Indexes the 15-slot status table filled by load.
			return Xor( m_AntiStatus[index] );
		}
		
		// 指定されたインデックスの行動を取得する
		public eEnemyAction getEnemyAction(int index)
		{
			if (index < 0 || index >= EnemyActionMax)	return eEnemyAction.None;
			
			return m_EnemyAction[index];
		}


		//
		// 指定された行動順番から、HPのレートから行動を特定する
		public eEnemyAction getTurn(int index, float hpRate)
		{
			// マイナスの場合はプラスに収める
			for( ; index < 0 ; )	index += TurnMax;

			// 位置をあわせる
			if (index >= TurnMax)	index %= TurnMax;

			// HPが上側の境界以上の場合
			if (hpRate >= HpRateUpper) return m_Turn[index];

			// HPが下側の境界以上の場合
			if (hpRate >= HpRateLower) return m_TurnA[index];

			// それ以下の場合
			return m_TurnB[index];
		}
		
		// 指定されたインデックスの敵固有スキルを取得する
		public eEnemySkill getEnemySkill(int index)
		{
			if (index < 0 || index >= EnemySkillMax)	return eEnemySkill.None;
			
			return m_EnemySkill[index];
		}
		
		// 指定属性が弱点属性かどうかの判定を行います
		public bool checkWeakElement(eElement element)
		{
			// Unlike getEnemyAction, there is no range check here, so an element id outside 0..7
			// throws.
			return m_WeakElement[ (int)element ];
		}
		
		// 特殊行動
		public float ResistDown
		{
			get {
				// Takes the percent value from the Down status slot and scales it to a fraction:
				// 40 becomes 0.4.
				int parts = getAntiStatus( eAntiStatus.Down );
				return (float)parts * 0.01f;
			}
		}


		// データの読み込み
		public void load(eEnemy id, cBinaryReader reader)
		{
			// Reads in a fixed order that must match the binary layout. First come two ushorts,
			// two bytes, fourteen masked ints and Exp. Then the action and turn tables, cycle,
			// scale, weapon, sort number and figure ids, skills, and the per-element and status
			// byte tables.
			m_ID = id;
			m_Name = Text.Get( string.Format( "CommonEnemyName{0:000}", (int)m_ID ) ); // 名前
			m_Boss = (eBossEnemy)reader.getUShort(); // ボスフラグ
			m_Element = (eElement)reader.getUShort(); // 属性

			m_Figure = (eEnemyFigure)reader.getByte(); // 敵ID
			m_Figure_sub = reader.getByte(); // 男女フラグ

			m_HPMax = Xor( reader.getInt() ); // 体力
			m_MPMax = Xor( reader.getInt() ); // MP

			m_Atk = Xor( reader.getInt() ); // 物理攻撃
			m_Def = Xor( reader.getInt() ); // 守備
			m_MAtk = Xor( reader.getInt() ); // 魔法攻撃
			m_MDef = Xor( reader.getInt() ); // 魔法防御
			m_Agi = Xor( reader.getInt() ); // 素早さ
			m_Luck = Xor( reader.getInt() ); // 運
			m_Faith = Xor( reader.getInt() ); // 信心
			m_Care = Xor( reader.getInt() ); // 配慮
			m_Sp_Atk = Xor( reader.getInt() ); // 特殊攻撃
			m_Sp_Def = Xor( reader.getInt() ); // 特殊守備
			m_Sp_MAtk = Xor( reader.getInt() ); // 特殊魔法攻撃
			m_Sp_MDef = Xor( reader.getInt() ); // 特殊魔法防御

			// Exp is read as an int but not masked, so its getter needs no Xor.
			m_Exp = reader.getInt(); // 経験値
			
			for( int i=0; i<EnemyActionMax; i++ ) {
				m_EnemyAction[i] = (eEnemyAction)reader.getUShort(); // 行動パターン
			}
			for( int i=0; i<TurnMax; i++ ) {
				m_Turn[i] = (eEnemyAction)reader.getUShort(); // ターン毎の行動
			}
			for( int i=0; i<TurnMax; i++ ) {
				m_TurnA[i] = (eEnemyAction)reader.getUShort();
			}
			for( int i=0; i<TurnMax; i++ ) {
				m_TurnB[i] = (eEnemyAction)reader.getUShort();
			}
			
			m_ActCycle = reader.getUShort();							// 行動周期

			// Scale is stored as signed hundredths: 150 becomes 1.5.
			m_Scale = reader.getShort() * 0.01f;							// 描画時のスケール

			m_WeaponType = (eWeaponType)reader.getShort();			// 武器

			m_SortNo = reader.getUShort(); // ソート番号

			m_Figure_samurai = reader.getUShort();			// サムライ
			m_Figure_weapon = reader.getUShort();			// 武器
			
			// 特殊アクション
			for( int i=0; i<EnemySkillMax; i++ ) {
				m_EnemySkill[i] = (eEnemySkill)reader.getUShort();
			}

			// 弱点属性の取得
			for( int i=0; i<WeakElementMax; i++ ) {
				// Only a byte of exactly 1 marks a weak element.
				m_WeakElement[i] = reader.getByte() == 1 ? true : false;
			}
			// 属性耐性値
			for( int i=0; i<WeakElementMax; i++ ) {
				// Each byte is widened to int before masking, so these getters return 0 to 255.
				m_ResistElement[i] = Xor( reader.getByte() );
			}
			// 属性吸収値
			for( int i=0; i<WeakElementMax; i++ ) {
				m_AbsorptionElement[i] = Xor( reader.getByte() );
			}
			// 属性反射値
			for( int i=0; i<WeakElementMax; i++ ) {
				m_ReflexElement[i] = Xor( reader.getByte() );
			}
			// 状態異常耐性値
			for (int i = 0; i < 15; i++) {
				m_AntiStatus[i] = Xor( reader.getByte() );
			}
		}
		
		// リソース名を取得
		public string PrefabName {
			get {
				string name_element;

				// エレメント
				switch (Element) {
					case eElement.Fire:		name_element = "fire";		break;
					case eElement.Water:	name_element = "water";		break;
					case eElement.Thunder:	name_element = "thunder";	break;
					case eElement.Wind:		name_element = "wind";		break;
					case eElement.Light:	name_element = "light";		break;
					case eElement.Dark:		name_element = "dark";		break;
					case eElement.None:
					default:
								name_element = "none";
								break;
				}

				// 男女区分
				string name_sub;
				
				if(Figure_sub == 1){
					name_sub = "H";
				}else{
					name_sub = "N";
				}
				
				// Figure 12, Fire and Figure_sub 1 give enemy_0012_fire_H; any Figure_sub other
				// than 1 gives N, and unlisted elements give none.
				return string.Format("enemy_{0:D4}_{1}_{2}", (int)Figure, name_element, name_sub );
			}
		}

		// 状態異常に対する耐性チェック
		public bool checkAntiStatus(eAntiStatus anti)
		{
			int rate = getAntiStatus(anti);
			
			// Range with ints excludes 100, so the roll is 0 to 99 and a rate of 30 succeeds on 30
			// of 100 values; 0 never resists, and 100 or more always does.
			int rand = Random.Range( 0, 100 );
			
			return ( rand < rate );
		}
		
		// ====
		//
		// 各種アトラス
		//
		//===
		// ゲーム中で使うアトラス
		public cUIAtlas AtlasAsset {
			get {
				return m_AtlasAsset;
			}
			set {
				m_AtlasAsset = value;			
			}
		}
		
		// サムライ・敵一覧で使うアトラス
		public cUIAtlas ThumbAtlasAsset {
			get {
				return m_ThumbAtlasAsset;
			}
			set {
				m_ThumbAtlasAsset = value;			
			}
		}
		
		public IEnumerator loadAtlas()
		{
			// The counter is raised before any yield, including when this call starts the load.
			m_AtlasRefer++;
			if( AtlasAsset == null )
			{
				// リソース取得
				cResourceManager rm = cGameManager.GetInstance().ResourceManager;
				string name = PrefabNameActor2DPath;
				// The loader is polled once per frame until it finishes, then released after its
				// atlas is taken.
				cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync( "Actor2D/" + name, false);
				
				while( sync.IsLoading ){
					yield return null;
				}
				
				AtlasAsset = sync.UIAtlas;
				
				sync.Release();
			}
			else
			{
				// An atlas already held only gains an asset reference; no new load starts.
				AtlasAsset.AddReference();
			}
		}
		
		public UIAtlas getAtlas()
		{
			return AtlasAsset != null ? AtlasAsset.UIAtlas : null;
		}
		
		public void releaseAtlas()
		{
			if( AtlasAsset != null)
			{
				// When the asset reports no references left, it is dropped and the local counter
				// reset, so the block below is skipped.
				int count = AtlasAsset.Release();
				if( count == 0 )
				{
					// サムライや敵が死亡し、他のリソースを読み込む停止状態に入っている
					// 可能性があるため、nullにできる場合はnullにする。
					AtlasAsset = null;
					// リファレンスも0へ戻す
					m_AtlasRefer = 0;
				}
			}
			// コードバグでAddした覚えがないのに"Release"を呼び出された際、人為的に回収を上げる
			if (m_AtlasRefer > 0)
			{
				// Otherwise the local counter falls by one, and the asset is dropped at zero even
				// if its own count has not reached zero.
				m_AtlasRefer--;
				if (m_AtlasRefer == 0)	AtlasAsset = null;
			}
		}
		
		// サムライ・敵一覧に使用する画像
		public IEnumerator loadThumbAtlas()
		{
			// Uses the same reference-counting scheme as loadAtlas, with the thumbnail path and
			// counter.
			m_ThumbAtlasRefer++;
			if( ThumbAtlasAsset == null )
			{
				// リソース取得
				cResourceManager rm = cGameManager.GetInstance().ResourceManager;
				string name = PrefabNameActor2DThumbPath;
				cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync( "Actor2D/" + name, false);
				while( sync.IsLoading ){
					yield return null;
				}
				
				ThumbAtlasAsset = sync.UIAtlas;
				
				sync.Release();
			}
			else
			{
				ThumbAtlasAsset.AddReference();
			}
		}
		
		public UIAtlas getThumbAtlas()
		{
			return ThumbAtlasAsset != null ? ThumbAtlasAsset.UIAtlas : null;
		}
		
		public void releaseThumbAtlas()
		{
			if( ThumbAtlasAsset != null)
			{
				int count = ThumbAtlasAsset.Release();
				if( count == 0 )
				{
					// サムライや敵が死亡し、他のリソースを読み込む停止状態に入っている
					// 可能性があるため、nullにできる場合はnullにする。
					ThumbAtlasAsset = null;
					m_ThumbAtlasRefer = 0;
				}
			}
			// コードバグでAddした覚えがないのに"Release"を呼び出された際、人為的に回収を上げる
			if (m_ThumbAtlasRefer > 0)
			{
				m_ThumbAtlasRefer--;
				if (m_ThumbAtlasRefer == 0) ThumbAtlasAsset = null;
			}
		}
		
		
		/// <summary>
		/// プレハブ名のパスを取得する
		/// </summary>
		/// <remarks>
		/// 敵・侍関係なく取得する
		/// </remarks>
		public string PrefabNamePath {
			get {
				string fileName;
				
				// A positive Figure means an enemy model; 0 or less falls back to the samurai
				// figure id.
				if ((int)Figure > 0)
				{
					fileName = PrefabName;
					return "Enemy/" + fileName + "/" + fileName;
				}
				else
				{
					fileName = string.Format("samurai_{0:0000}", m_Figure_samurai);
					// An m_Figure_samurai of 37 gives Samurai/samurai_0037/samurai_0037.
					return "Samurai/" + fileName + "/" + fileName;
				}
			}
		}

		/// <summary>
		/// Actor2Dシステムのプレハブ名のパスを取得する
		/// </summary>
		/// <remarks>
		/// Actor2Dシステム用に敵・侍名のプレハブ名のパスを取得する
		/// </remarks>
		public string PrefabNameActor2DPath {
			get {
				if ((int)Figure > 0)
				{
					string fileName = PrefabName;
					return string.Format("Enemy/enemy_{0:0000}/{1}", (int)Figure, fileName);
				}
				else
				{
					// The samurai folder is the id rounded down to tens, so 37 gives
					// Samurai/samurai_0030/samurai_0037; for enemies, Figure 12 gives
					// Enemy/enemy_0012/ followed by PrefabName.
					return string.Format("Samurai/samurai_{0:0000}/samurai_{1:0000}", (m_Figure_samurai/10) *10, m_Figure_samurai);
				}
			}
		}

		/// <summary>
		/// Actor2Dシステムのサムライへンプロフィールのプレハブ名のパスを取得する
		/// </summary>
		/// <remarks>
		/// Actor2Dシステム用に敵・侍名のプレハブ名のパスを取得する
		/// </remarks>
		public string PrefabNameActor2DThumbPath {
			get {
				if ((int)Figure > 0)
				{
					string fileName = PrefabName + "_s";
					return string.Format("EnemyThumb/enemy_{0:0000}/{1}", (int)Figure, fileName);
				}
				else
				{
					// Thumbnail folders round down to hundreds instead: 137 gives
					// SamuraiThumb/samurai_0100/samurai_0137_s.
					return string.Format("SamuraiThumb/samurai_{0:0000}/samurai_{1:0000}_s", (m_Figure_samurai/100) *100, m_Figure_samurai);
				}
			}
		}

		public void AddReferenceAtlas()
		{
			// アトラスは手動で解除をしなければならない
			if (AtlasAsset != null)
			{
				// Does nothing until an atlas has loaded; otherwise it raises both the asset count
				// and the local counter, so each call needs its own releaseAtlas.
				AtlasAsset.AddReference();
				m_AtlasRefer++;
			}
		}

		// ====
		//
		// フィールドの読み込み (Field.cResourceLoader)
		//
		//===
		private int[] m_IconIds = new int[] { 0 };
		private Texture m_ThumbTexture;
		private cEnemyParty.eStat m_Stat = cEnemyParty.eStat.NORMAL;

		// アイコンの id (先頭が本人). cGameParamManager.initEnemyData が入れる
		public int[] IconIds {
			get {
				return m_IconIds;
			}
			set {
				m_IconIds = value;
			}
		}

		// フィールドでの状態
		public cEnemyParty.eStat stat {
			get {
				return m_Stat;
			}
			set {
				m_Stat = value;
			}
		}

		// 一覧に使う画像
		public Texture ThumbTexture {
			get {
				return m_ThumbTexture;
			}
		}

		public void setThumbTexture(Texture tex)
		{
			m_ThumbTexture = tex;
		}

		// バトルで使う3Dのアクターのパス
		public string DeckCpk {
			get {
				return "Actor/" + PrefabNamePath;
			}
		}

		// 2Dのアクター (アトラス) のパス
		public string Actor2DLoadPath {
			get {
				return "Actor2D/" + PrefabNameActor2DPath;
			}
		}

		// 前もって読む音の CPK のパス (プレハブ名の CPK)
		public string cacheLoadPath {
			get {
				return "ADX2/" + PrefabName;
			}
		}

		public void AddReferenceThumbAtlas()
		{
			// アトラスは手動で解除をしなければならない
			if (ThumbAtlasAsset != null)
			{
				// The thumbnail counterpart of AddReferenceAtlas; each call needs a matching
				// releaseThumbAtlas.
				ThumbAtlasAsset.AddReference();
				m_ThumbAtlasRefer++;
			}
		}
	}
}
