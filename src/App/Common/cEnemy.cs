/*
 * Wraps one cEnemyData record as a battle participant at a given level and difficulty rate. Every
 * stat getter recomputes its value on each read through FixedParam. FixedParam scales the base
 * value by level growth from the experience table, by the rate, by the current buff and, for three
 * stats, by a down rate. Level and current HP are held XORed with XorMask and decoded in their
 * accessors. The turn counter advances in UpdateActionTurn and, combined with ActCycle and a skip
 * offset, picks an entry from the data's HP-banded turn tables.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common
{
	// このクラスそのもの
	// 敵データ関係
	public class cEnemy : cBattleActor
	{
		/// <summary>
		/// Shared by every cEnemy; Level and HP decode correctly only while this keeps the value it
		/// had when they were written.
		/// </summary>
		public static int XorMask;
		// データ
		private cEnemyData m_Data = null;

		// 敵としてのデータ
		private int m_Level;				// lv
		/// <summary>
		/// Multiplies every stat in FixedParam; a value of exactly 1 skips the multiply.
		/// </summary>
		private float m_HandiRate = 1f;		// ハンデボス
		
		// アクション行動パターン用
		private int m_ActionTurn = 0;
		/// <summary>
		/// HP band seen by the last checkHPRateStep; it starts at None, so the first check always
		/// reports a change.
		/// </summary>
		private eHPRateStep m_HPRateStep = eHPRateStep.None;
		private enum eHPRateStep
		{
			None   = 0,
			Upper,
			Middle,
			Lower,
		}
		
		// コンストラクタ
		public cEnemy(cEnemyData data, int level, float handi_rate=1f )
		{
			// 難易度補正値の設定
			m_HandiRate = handi_rate;
			
			m_Data = data;
			// Level must be set before HP, because HPMax reads Level through the growth lookup in
			// FixedParam.
			Level = level;
			
			// The setter clamps the value to HPMax, so the enemy starts at full HP.
			HP = HPMax;
			m_Down = false;
			
			// HP is full and the band is still None, so this first call always takes the random
			// branch and sets the turn to 0, 1 or 2.
			UpdateActionTurn();
		}
		
		// 一時的に数値をxorする
		private int Xor(int count )
		{
			// XOR is its own inverse, so the same call both encodes and decodes: (v ^ m) ^ m == v.
			int param = count ^ XorMask;
			
			return param;
		}
		
		// 経験値テーブル
		private static cExpTable ExpTable {
			get {
				// Looked up through the game manager on every access rather than cached.
				cGameParamManager manager = cGameManager.GetInstance().ParamManager;
				return manager.ExpTable;
			}
		}
		
		~cEnemy()
		{
		}
		
		// レベル成長・ハンデ・バフ・ダウン補正を加味したパラメータ
		private int FixedParam(eBattleParameter bp, int param, float down_rate = 1f )
		{
			// Growth is added to 1, so a table value of 0.5 turns a base of 100 into 150, and a
			// rate of 1.5 then gives 225. Each multiplier equal to 1 is skipped, and the final
			// cast truncates toward zero, so 224.9 becomes 224.
			float growth = 1f + ExpTable.getEnemyGrowthParam( Level, bp );
			float result = param * growth;
			
			if (m_HandiRate != 1f)	result *= m_HandiRate;
			
			float buff = getBattleStatusBuffRate( bp );
			if (buff != 1f)	result *= buff;
			
			if (down_rate != 1f)	result *= down_rate;
			
			return (int)result;
		}
		
		// 属性取得
		public cEnemyData Data {
			get {
				return m_Data;
			}
		}
		
		public eEnemy ID {
			get {
				return m_Data.ID;
			}
		}
		
		public string Name {
			get {
				return m_Data.Name;
			}
		}
		
		public eElement Element {
			get {
				return m_Data.Element;
			}
		}
		
		public eEnemyFigure Figure {
			get {
				return m_Data.Figure;
			}
		}
		
		public int Figure_sub {
			get {
				return m_Data.Figure_sub;
			}
		}
		
		public eBossEnemy Boss {
			get {
				return m_Data.Boss;
			}
		}
		
		// leveを返す
		public int Level {
			get {
				int count = Xor(m_Level);
				return count;
			}
			set{
				int count = value;
				// Stored masked; the getter applies the same Xor to recover the plain level.
				m_Level = Xor(count);
			}
		}
		
		//-------------------------
		//
		// パラメータ
		//
		// 保存された状態でコード上からアクセスするときには、必ずgetter、setterを利用し
		// Xorを呼び出すこと  オーバーフローしやすい型xor処理されているため...
		//
		//

		public int HPMax {
			get {
				// Recomputed on every read, so it follows Level, the rate and HP buffs; stored HP
				// is only clamped against it on the next write.
				int param = FixedParam( eBattleParameter.Hp, m_Data.HPMax, 1f );
				return param;
			}
		}
		
		public int HP {
			get {
				int param = Xor( m_HP );
				return param;
			}
			set{
				int param = value;
				
				// Clamps into [0, HPMax]: with HPMax 500, writing 620 stores 500 and writing -30
				// stores 0.
				if (param > HPMax)	param = HPMax;
				else if (param < 0)	param = 0;
				
				m_HP = Xor( param );
			}
		}
		
		public int Atk {
			get {
				int param = FixedParam( eBattleParameter.Atk, m_Data.Atk, 1f );
				return param;
			}
		}
		
		public int Def {
			get {
				int param = FixedParam( eBattleParameter.Def, m_Data.Def, 1f );
				return param;
			}
		}
		
		public int MAtk {
			get {
				int param = FixedParam( eBattleParameter.MAtk, m_Data.MAtk, 1f );
				return param;
			}
		}
		
		public int MDef {
			get {
				int param = FixedParam( eBattleParameter.MDef, m_Data.MDef, 1f );
				return param;
			}
		}
		
		public int Agi {
			get {
				int param = FixedParam( eBattleParameter.Agi, m_Data.Agi, 1f );
				return param;
			}
		}
		
		public int Luck {
			get {
				float rate = 1f;
				// While down, the down rate from the battle constants is passed to FixedParam;
				// only Luck, Sp_Def and Sp_MDef take this extra factor.
				if (Down)	rate = cGameManager.GetInstance().ParamManager.BattleConstantsData.DownLuckRate;
				int param = FixedParam( eBattleParameter.Luck, m_Data.Luck, rate );
				return param;
			}
		}
		
		public int Faith {
			get {
				int param = FixedParam( eBattleParameter.Faith, m_Data.Faith, 1f );
				return param;
			}
		}
		
		public int Care {
			get {
				int param = FixedParam( eBattleParameter.Care, m_Data.Care, 1f );
				return param;
			}
		}
		
		public int Sp_Atk {
			get {
				int param = FixedParam( eBattleParameter.Sp_Atk, m_Data.Sp_Atk, 1f );
				return param;
			}
		}
		
		public int Sp_Def {
			get {
				float rate = 1f;
				if (Down)	rate = cGameManager.GetInstance().ParamManager.BattleConstantsData.DownSpDefRate;
				int param = FixedParam( eBattleParameter.Sp_Def, m_Data.Sp_Def, rate );
				return param;
			}
		}
		
		public int Sp_MAtk {
			get {
				int param = FixedParam( eBattleParameter.Sp_MAtk, m_Data.Sp_MAtk, 1f );
				return param;
			}
		}
		
		public int Sp_MDef {
			get {
				float rate = 1f;
				if (Down)	rate = cGameManager.GetInstance().ParamManager.BattleConstantsData.DownSpMDefRate;
				int param = FixedParam( eBattleParameter.Sp_MDef, m_Data.Sp_MDef, rate );
				return param;
			}
		}
		

		
		// expを返す
		public int Exp {
			get {
				int exp = m_Data.Exp;
				
				return exp;
			}
		}

		// 武器タイプ
		public eWeaponType WeaponType {
			get {
				return m_Data.WeaponType;
			}
		}

		// 自分がボスかどうか
		public bool IsBoss()
		{
			if (m_Data.Boss == eBossEnemy.Boss)	return true;
			
			return false;
		}

		// 指定されたインデックスの行動を取得する
		public eEnemyAction getEnemyAction(int index)
		{
			return m_Data.getEnemyAction( index );
		}

		// 指定されたターンの行動パターンを取得する
		public eEnemyAction getTurn(int skip)
		{
			// 位置
			int index = m_ActionTurn * ActCycle + skip;
			
			// The base index is m_ActionTurn * ActCycle + skip, and the data wraps it into the
			// table. With turn 8, cycle 2 and skip 1 the index is 17, which becomes 7 with TurnMax
			// 10. The table is then picked by the current HP rate.
			return m_Data.getTurn( index, getHPRate() );
		}

		// 指定されたインデックスの敵固有スキルを取得する
		public eEnemySkill getEnemySkill(int index)
		{
			return m_Data.getEnemySkill( index );
		}

		public int ActCycle {
			get {
				return m_Data.ActCycle;
			}
		}
		
		// 描画用のデータ
		public float Scale {
			get {
				return m_Data.Scale;
			}
		}
		
		// プレハブ名取得
		public string PrefabName {
			get {
				return m_Data.PrefabName;
			}
		}
		
		// ハンデレート
		public float HandiRate {
			get{
				return m_HandiRate;
			}
		}
		
		// HPの割合の取得
		public float getHPRate()
		{
			// When HPMax is 0 the clamped HP is also 0, and 0f/0f gives NaN; every threshold
			// comparison on NaN is false, so callers fall through to the lowest HP band.
			float ratio = (float)HP / (float)HPMax;
			
			return ratio;
		}
		
		// HPが０の場合、死亡と判断する
		public override bool IsDead {
			get {
				// Dead when HP is 0 or when the Getaway flag is set, even with HP left.
				return ((HP > 0) && (Getaway == false)) ? false : true;
			}
		}

		// データ参照類
		
		// 指定属性が弱点属性かどうかの判定を行います
		public bool checkWeakElement(eElement element)
		{
			return m_Data.checkWeakElement( element );
		}
		
		// 指定属性に対する耐性の取得
		public int getResistElement(eElement e)
		{
			return m_Data.getResistElement( e );
		}

		// 指定された属性が無効かどうか
		public bool getInvalidElement(eElement e)
		{
			// A resist value of 100 or more counts as full immunity to that element.
			return (getResistElement(e) >= 100) ? true : false;
		}

		// 指定属性に対するドレイン率を取得する
		public float getAbsorptionElement(eElement e)
		{
			int absorption = m_Data.getAbsorptionElement( e );

			// The data stores whole percents, so 50 becomes 0.5.
			return (float)absorption * 0.01f;
		}

		// 指定された属性がドレインかどうか
		public bool checkAbsorptionElement(eElement e)
		{
			float absorption = getAbsorptionElement(e);

			return ( absorption > 0f ) ? true : false;
		}

		// 指定された属性に対するリフレックス（反射）反射率を取得する
		public float getReflexElement(eElement e)
		{
			int reflex = m_Data.getReflexElement( e );

			// Uses the same percent scaling as absorption; any positive rate counts as reflect in
			// checkReflexElement.
			return (float)reflex * 0.01f;
		}

		// 指定された属性がリフレックス（反射）かどうか
		public bool checkReflexElement(eElement e)
		{
			float reflex = getReflexElement(e);

			return ( reflex > 0f ) ? true : false;
		}
		
		// 行動パターンを進めます
		public void UpdateActionTurn()
		{
			// If the HP band changed since the last call, the counter restarts at a random 0, 1 or
			// 2, because the int upper bound of Range is exclusive. Otherwise it steps forward and
			// wraps: with TurnMax 10, 9 goes to 10 and then to 0.
			if (checkHPRateStep())
			{
				// 乱数で行動回数指定
				m_ActionTurn = Random.Range( 0, 3 );
			}
			else
			{
				m_ActionTurn++;
				if (m_ActionTurn >= cEnemyData.TurnMax)	m_ActionTurn %= cEnemyData.TurnMax;
			}
		}
		// HPレートの段階を確認
		private bool checkHPRateStep()
		{
			eHPRateStep step = eHPRateStep.None;

			// At least HpRateUpper is Upper, at least HpRateLower is Middle, and anything lower
			// (NaN included) is Lower; with bounds 0.6 and 0.3, a rate of 0.45 is Middle.
			if (getHPRate() >= cEnemyData.HpRateUpper)
			{
				step = eHPRateStep.Upper;
			}
			else if (getHPRate() >= cEnemyData.HpRateLower)
			{
				step = eHPRateStep.Middle;
			}
			else
			{
				step = eHPRateStep.Lower;
			}
			
			// Stores the new band, so a change is reported once and later calls in the same band
			// return false.
			if (m_HPRateStep != step)
			{
				m_HPRateStep = step;
				return true;
			}
			
			return false;
		}
		
		// 特殊行動
		public float getResistDown()
		{
			return m_Data.ResistDown;
		}
		
		
		// 自分に対する属性ダメージが有効かどうか
		// 0 ATK (無効)
		// 1 DEF (軽減)
		// 2 DRAIN (回復)
		// 3 ノーダメージ
		// 4 REFLECT (反射)
		// これらの属性でない場合ダウン判定が出る場合
		public bool checkEnableDamage(eElement e)
		{
			// このエレメントに対する DEF以外のアクションを持っていたら if文を抜ける
			if (getInvalidElement(e))	return false;
			if (checkAbsorptionElement(e))	return false;
			if (checkReflexElement(e))	return false;
			
			// Damage lands unless the element is nullified, absorbed or reflected; a resistance
			// under 100 still counts as damage.
			return true;
		}

		// ダウンが可能かどうか
		public bool checkEnableDown(eElement e)
		{
			// 敵が既にDOWNしているかどうか
			if( m_Down ) return false;
			
			// このエレメントに対する DEF以外のアクションを持っていたら if文を抜ける
			if (!checkEnableDamage(e))	return false;
			
			// このエレメント DOWNフィールド値が0の場合にif文を抜ける
			if (!checkWeakElement(e))	return false;
			
			// Down needs three things: the enemy not already down, the element dealing damage, and
			// the element flagged weak in the data.
			return true;
		}

		// スタンが可能かどうか
		public bool checkEnableStun(eElement e)
		{
			// 敵のスタン属性の確認
			if (enableStun() == false)	return false;
			
			// このエレメントに対する DEF以外のアクションを持っていたら if文を抜ける
			if (!checkEnableDamage(e))	return false;
			
			// Unlike down, stun needs neither a weak element nor a check of the current down
			// state.
			return true;
		}

		// 状態異常耐性をチェックする
		public override bool resistBattleStatus(eBattleStatus id)
		{
			// Each listed status rolls a fresh random check against the data's percent resist, so
			// repeated calls can differ; any other status is never resisted.
			switch (id) {
			case eBattleStatus.Incapacitate: // 麻痺
				return m_Data.checkAntiStatus(eAntiStatus.Incapacitate);
			case eBattleStatus.Confuse: // 混乱
				return m_Data.checkAntiStatus(eAntiStatus.Confuse);
			case eBattleStatus.Ban_Physical: // 物理封印 
				return m_Data.checkAntiStatus(eAntiStatus.Ban_Physical);
			case eBattleStatus.Ban_Magic: // 魔法封印
				return m_Data.checkAntiStatus(eAntiStatus.Ban_Magic);
			case eBattleStatus.Poison: // 毒
				return m_Data.checkAntiStatus(eAntiStatus.Poison);
			case eBattleStatus.HeavyPoison: // 重毒
				return m_Data.checkAntiStatus(eAntiStatus.HeavyPoison);
			case eBattleStatus.Fear: // 恐怖
				return m_Data.checkAntiStatus(eAntiStatus.Fear);
			case eBattleStatus.Debility: // 衰弱
				return m_Data.checkAntiStatus(eAntiStatus.Debility);
			case eBattleStatus.Age: // 老化
				return m_Data.checkAntiStatus(eAntiStatus.Age);
			case eBattleStatus.Angry:
				return m_Data.checkAntiStatus(eAntiStatus.Angry);
			}

			return false;
		}

		// 敵キャラの総合力
		public int TotalPower {
			get {
				float power = 0f;
				
				// A weighted sum of all thirteen derived stats, using per-stat rates from
				// m_Constants. Luck, Sp_Def and Sp_MDef include the down rate, so the total drops
				// while down; the sum is truncated to int.
				power += m_Constants.getPowerRate(eBattleParameter.Hp) * HPMax;
				power += m_Constants.getPowerRate(eBattleParameter.Atk) * Atk;
				power += m_Constants.getPowerRate(eBattleParameter.Def) * Def;
				power += m_Constants.getPowerRate(eBattleParameter.MAtk) * MAtk;
				power += m_Constants.getPowerRate(eBattleParameter.MDef) * MDef;
				power += m_Constants.getPowerRate(eBattleParameter.Agi) * Agi;
				power += m_Constants.getPowerRate(eBattleParameter.Luck) * Luck;
				power += m_Constants.getPowerRate(eBattleParameter.Faith) * Faith;
				power += m_Constants.getPowerRate(eBattleParameter.Care) * Care;
				power += m_Constants.getPowerRate(eBattleParameter.Sp_Atk) * Sp_Atk;
				power += m_Constants.getPowerRate(eBattleParameter.Sp_Def) * Sp_Def;
				power += m_Constants.getPowerRate(eBattleParameter.Sp_MAtk) * Sp_MAtk;
				power += m_Constants.getPowerRate(eBattleParameter.Sp_MDef) * Sp_MDef;
				
				return (int)power;
			}
		}
		
		// アトラスの読込・取得・解放
		// 読込
		public IEnumerator loadThumbAtlas()
		{
			// Runs the data's own coroutine, so the reference count is shared by every cEnemy
			// built on the same cEnemyData; each load needs a matching releaseThumbAtlas.
			yield return cGameManager.StartCoroutine( m_Data.loadThumbAtlas() );
		}
		
		// 取得
		public UIAtlas getThumbAtlas()
		{
			return m_Data.getThumbAtlas();
		}
		
		// 解放
		public void releaseThumbAtlas()
		{
			m_Data.releaseThumbAtlas();
		}

		/// <summary>
		/// プレハブ名のパスを取得する
		/// </summary>
		/// <remarks>
		/// 敵・侍関係なく取得する
		/// </remarks>
		public string PrefabNamePath {
			get {
				return m_Data.PrefabNamePath;
			}
		}

		public override void UpdateBattleStatus(int care =0)
		{
			// The argument is always replaced with this enemy's derived Care before the base
			// update runs; the two overrides below do the same.
			care = Care;
			base.UpdateBattleStatus(care);
		}
		public override int UpdateBattleStatusPoison(int care =0)
		{
			care = Care;
			return base.UpdateBattleStatusPoison(care);
		}
		public override void UpdateBattleStatusKunoichiCommand(int care =0)
		{
			care = Care;
			base.UpdateBattleStatusKunoichiCommand(care);
		}
	}
}
