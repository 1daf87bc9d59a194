/*
 * Holds the battle tuning constants that are filled from a binary asset and then exposed read-only
 * to the rest of the battle code. load pulls its values from a cBinaryReader in one fixed sequence
 * of getInt, getUShort, getShort and getByte calls, so the sequence of those calls, not the field
 * declarations, defines the asset layout. Some percentages are turned into fractions at load time
 * by multiplying by 0.01f, PvpDamageRate is divided by 100 only in its getter, and most other
 * values are returned as read. The lookup methods index arrays by weapon type, attack step or
 * battle parameter, and getPowerRate needs load to have run first because its array is created
 * there.
 */
#pragma warning disable 0219
// ----------------------------------------------------------------------------

/**
 * 定数
 */
// ----------------------------------------------------------------------------
namespace Samurai.App.Battle
{
	/** バトル定数データ */
	public class cBattleConstantsData
	{
		/** ステータス二次方程式の乗数 */
		private int	m_StatusSecMulti;

		/** 逃げる確立（1対1のみ） */
		private int	m_EscapeRateSolo;

		/** カウンターによるダメージ倍率（100分率） */
		private int	m_CounterDamageRate;

		/** くのいちによる追撃開始確率：通常 */
		private int	m_KunoichiPursuitNormal;

		/** くのいちによる追撃開始確率：相性 */
		private int	m_KunoichiPursuitElement;

		/** くのいちによる追撃開始確率：得物 */
		private int	m_KunoichiPursuitWeapon;

		/** くのいちによる追撃開始確率算出時の補正：基礎レート */
		private int	m_KunoichiPursuitCalcBaseRate;

		/** くのいちによる追撃開始確率算出時の補正：くのいち */
		private int	m_KunoichiPursuitCalcKunoichi;

		/** チャクラ獲得值の算出に使用する定数 */
		private int	m_GetAverageChakra;

		/** チャクラ獲得値の算出に使用する定数 */
		private int	m_GetMainChakra;

		/** チャクラ獲得値の算出に使用する定数 */
		private int	m_GetSubChakra;

		/** PVPターンの最大処理時間（秒） */
		private int	m_PvpTurnMax;

		/** PVPのダメージ倍率（100分率） */
		private int	m_PvpDamageRate;

		/** チャクラ獲得值の算出に使用する定数 */
		private int	m_GetPvpAverageChakra;

		/** チャクラ獲得値の算出に使用する定数 */
		private int	m_GetPvpMainChakra;

		/** チャクラ獲得値の算出に使用する定数 */
		private int	m_GetPvpSubChakra;

		/** PvPのAI動作で使う判定レートを導き出すためにコマンド引数を再取得する処理で使う数値 */
		private int	m_PvpSpecialAttack2Rate;
		/// <summary>
		/// Like the other m_Pvp...Rate fields, this is filled by one getInt in the PvP AI block of
		/// load and returned unchanged by its getter, with no percentage scaling.
		/// </summary>
		private int	m_PvpSpecialAttackRate;
		private int	m_PvpHealHPRate;
		private int	m_PvpClearNegativeParameterAllRate;
		private int	m_PvpClearNegativeStatusAllRate;
		private int	m_PvpClearNegativeParameterRate;
		private int	m_PvpClearNegativeStatusRate;
		/// <summary>
		/// The positive-clear rates mirror the negative-clear ones above; in load the whole
		/// negative group is read before the positive group starts.
		/// </summary>
		private int	m_PvpClearPositiveParameterAllRate;
		private int	m_PvpClearPositiveStatusAllRate;
		private int	m_PvpClearPositiveParameterRate;
		private int	m_PvpClearPositiveStatusRate;
		/// <summary>
		/// Attack rates come in All and single-target pairs; load reads the magic and physical All
		/// variants before the two single variants.
		/// </summary>
		private int	m_PvpMagicAttackAllRate;
		private int	m_PvpPhysicalAttackAllRate;
		private int	m_PvpMagicAttackRate;
		private int	m_PvpPhysicalAttackRate;
		/// <summary>
		/// Support rates are read as positive-All, positive, negative-All, negative, and
		/// m_PvpSpecialMoveRate is the last int of the PvP AI block.
		/// </summary>
		private int	m_PvpSupportPositiveAllRate;
		private int	m_PvpSupportPositiveRate;
		private int	m_PvpSupportNegativeAllRate;
		private int	m_PvpSupportNegativeRate;
		private int	m_PvpSpecialMoveRate;

		/// <summary>
		/// Declared apart from the other PvP rates, but load reads it as the fourth int of the PvP
		/// AI block, right after m_PvpHealHPRate; where a field is declared has no effect on which
		/// asset value it receives.
		/// </summary>
		private int	m_PvpClearNegativeAllRate;
		/// <summary>
		/// Likewise read as the ninth int of that block, between m_PvpClearNegativeStatusRate and
		/// m_PvpClearPositiveParameterAllRate.
		/// </summary>
		private int	m_PvpClearPositiveAllRate;

		/** チャクラの初期計算式に使用する定数 */
		private ushort[]	m_ChakraInitialValue	= new ushort[12];

		/** 各モーション終了時に上昇するチャクラ量 */
		private ushort m_ChakraAddByAction;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：奥義２ */
		private int	m_AutoCommandSpecialAttack2Rate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：奥義 */
		private int	m_AutoCommandSpecialAttackRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：回復 */
		private int	m_AutoCommandHealHPRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ全解除 */
		private int	m_AutoCommandClearNegativeAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ解除変化 */
		private int	m_AutoCommandClearNegativeParameterAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ解除状態 */
		private int	m_AutoCommandClearNegativeStatusAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ解除（個別） */
		private int	m_AutoCommandClearNegativeParameterRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ状態解除（個別） */
		private int	m_AutoCommandClearNegativeStatusRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ解除 */
		private int	m_AutoCommandClearPositiveAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ変化解除 */
		private int	m_AutoCommandClearPositiveParameterAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ状態解除 */
		private int	m_AutoCommandClearPositiveStatusAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ変化解除（個別） */
		private int	m_AutoCommandClearPositiveParameterRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ状態解除（個別） */
		private int	m_AutoCommandClearPositiveStatusRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：魔法全体 */
		private int	m_AutoCommandMagicAttackAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：物理全体 */
		private int	m_AutoCommandPhysicalAttackAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：魔法 */
		private int	m_AutoCommandMagicAttackRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：物理 */
		private int	m_AutoCommandPhysicalAttackRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：味方ポジティブ全体 */
		private int	m_AutoCommandSupportPositiveAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：味方ポジティブ */
		private int	m_AutoCommandSupportPositiveRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：敵ネガティブ全体 */
		private int	m_AutoCommandSupportNegativeAllRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：敵ネガティブ */
		private int	m_AutoCommandSupportNegativeRate;

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：特殊技 */
		private int	m_AutoCommandSpecialMoveRate;

		// 各種攻撃倍率（整数での小数として扱う）.
		/** 各種攻撃：フル攻撃 */
		private int[]	m_AllAttackStartRate	= new int[8];

		/** ダメージ計算の補正係数１ (100分率） */
		private int	m_DamageAttack;

		/** ダメージ計算の補正係数２ (100分率） */
		private int	m_DamageDefense;

		/** パラメータ倍率ごとの乗算係数 */
		private int	m_EnemyParamRate;

		/** 混乱時の特殊防御の減算レート（100分率） */
		private float	m_DownSpDefRate;

		/** 混乱時の特殊魔防の減算レート（100分率） */
		private float	m_DownSpMDefRate;

		/** 混乱時の運の減算レート（100分率） */
		private float	m_DownLuckRate;

		/** 弱点属性時のノーマルダメージへの補正（100分率） */
		private float	m_DamageRateWeak;

		/** クリティカルによるダメージ補正（100分率） */
		private float	m_DamageRateCritical;

		/** PVPのチャクラ初期計算式に使用する定数 */
		private ushort[]	m_PvpChakraInitialValue	= new ushort[12];

		/** 物理攻撃による待機主導権スタック確率（1/100済み） */
		private float	m_StunRatePhysicalAttack;

		/** 毒の継続ダメージ */
		private int	m_PoisonDamage1;
		/// <summary>
		/// Second poison value, read by getByte directly after m_PoisonDamage1 and stored as an int
		/// without scaling.
		/// </summary>
		private int	m_PoisonDamage2;

		/** 恐怖の怯み率 */
		private int	m_FearBreak;
		/// <summary>
		/// Read by getByte right after m_FearBreak; both stay raw integers.
		/// </summary>
		private int	m_FearGetaway;

		/** 不調のMP減少量 */
		private int	m_DebilityMP;
		/// <summary>
		/// Read by getByte just after m_DebilityMP, unscaled.
		/// </summary>
		private int	m_DebilityDamage;

		/** 老化による防御時追加ダメージ */
		private int	m_AgeParamRate;

		/** 激怒のパラメータ増減値（比率） */
		private int	m_AngryParamAtkRate;
		/// <summary>
		/// Read by getByte after m_AngryParamAtkRate and, like it, kept as an unscaled integer.
		/// </summary>
		private int	m_AngryParamDefRate;

		/** クリティカルによる待機主導権スタックレート */
		private float	m_CriticalRateStun;

		/** 支援行動による待機ゲージ増加率 */
		private float	m_SupportActionRateStun;

		/** 味方通常攻撃時に回復するMP */
		private int	m_MPRecoveryByAttackNormal;
		/// <summary>
		/// The three MP recovery values each come from getShort, in the order normal, weak,
		/// critical.
		/// </summary>
		private int	m_MPRecoveryByAttackWeak;
		private int	m_MPRecoveryByAttackCritical;

		/** 滑走厄介率 */
		private float m_SlipRate;

		/** 全攻撃ボーナス確率 */
		private uint m_BonusRateAllAttack;
		/// <summary>
		/// The four bonus rates are read with getByte and widened to uint, in the order all-attack,
		/// all-attack finish, weak, critical.
		/// </summary>
		private uint m_BonusRateAllAttackFinish;
		private uint m_BonusRateWeak;
		private uint m_BonusRateCritical;

		/** 連携の親密度別入力確率　A */
		private int m_CooperationAIntimacy;
		/// <summary>
		/// Each cooperation tier is a pair that load reads as getShort for the intimacy value
		/// followed by getByte for the rate; tiers A to D are read one after another.
		/// </summary>
		private int m_CooperationARate;

		/** 連携の親密度別入力確率　B */
		private int m_CooperationBIntimacy;
		/// <summary>
		/// Same getShort-then-getByte pair as tier A, read straight after it.
		/// </summary>
		private int m_CooperationBRate;

		/** 連携の親密度別入力確率　C */
		private int m_CooperationCIntimacy;
		private int m_CooperationCRate;

		/** 連携の親密度別入力確率　D */
		private int m_CooperationDIntimacy;
		private int m_CooperationDRate;

		/** 追撃による特定決めボーナスに追加で追加される補正_クリティカル */
		private float m_PursuitDamageRateCritical;

		/** 追撃による特定決めボーナスに追加で追加される補正_全体攻撃 */
		private float m_PursuitDamageRateAttackForAll;

		/** 追撃による特定決めボーナスに追加で追加される補正_フィニッシュ外し(###0.5が入っていたので「5」) */
		private float m_PursuitDamageRateFailedInstantDeath;

		/** 追撃による特定決めボーナスの命中率補正の全体値(アセットと違うので注意) */
		private int[] m_PursuitHitRateAttackForAll = new int[5];

		/** 侍のAI用の各種確率 */
		private int m_SamuraiAIHealHPRate;
		/// <summary>
		/// The thirty m_SamuraiAI fields from m_SamuraiAIHealHPRate to m_SamuraiAINormalAttackRate
		/// are each read with one getByte in exactly the order declared here, so adding one means
		/// inserting its read at the matching point in load.
		/// </summary>
		private int m_SamuraiAIHealHPAllRate;
		private int m_SamuraiAISpecialAttack2BossRate;
		private int m_SamuraiAISpecialAttackBossRate;
		private int m_SamuraiAISpecialAttack2Rate;
		private int m_SamuraiAISpecialAttackRate;
		private int m_SamuraiAIPhysicalAttackDownRate;
		private int m_SamuraiAIPhysicalAttackStunRate;
		private int m_SamuraiAIPhysicalAttackHPCostDownRate;
		private int m_SamuraiAIPhysicalAttackHPCostStunRate;
		private int m_SamuraiAIMagicAttackDownRate;
		private int m_SamuraiAIMagicAttackStunRate;
		private int m_SamuraiAIClearNegativeAllRate;
		private int m_SamuraiAIClearNegativeParameterAllRate;
		private int m_SamuraiAIClearNegativeStatusAllRate;
		private int m_SamuraiAIClearNegativeParameterRate;
		private int m_SamuraiAIClearNegativeStatusRate;
		private int m_SamuraiAIClearPositiveAllRate;
		private int m_SamuraiAIClearPositiveParameterAllRate;
		private int m_SamuraiAIClearPositiveStatusAllRate;
		private int m_SamuraiAIClearPositiveParameterRate;
		private int m_SamuraiAIClearPositiveStatusRate;
		private int m_SamuraiAISupportPositiveAllRate;
		private int m_SamuraiAISupportPositiveRate;
		private int m_SamuraiAISupportNegativeAllRate;
		private int m_SamuraiAISupportNegativeRate;
		private int m_SamuraiAISpecialMoveRate;
		private int m_SamuraiAINormalAttackStunRate;
		private int m_SamuraiAINormalAttackDownRate;
		private int m_SamuraiAINormalAttackRate;


		/** 属性不利が与えるダメージ量（100分率） */
		private int m_ElementAdvantage;

		/** 属性優位が与えるダメージ量（100分率） */
		private int m_ElementDisadvantage;

		/** ダメージの振れ幅(100分率) */
		private float m_DamageFluctuation;

		/** 必殺の達成パラメータ */
		private int m_FullAttackParameter;

		/** 必殺発動X連 */
		private int m_FullAttackX;

		/** 対人戦用の味方通常攻撃時に回復するMP */
		private int m_MPRecoveryByAttackNormalPvP;
		/// <summary>
		/// PvP counterpart of m_MPRecoveryByAttackWeak, read with getShort after the PvP normal
		/// value.
		/// </summary>
		private int m_MPRecoveryByAttackWeakPvP;
		private int m_MPRecoveryByAttackCriticalPvP;

		/** 侍用AI全滅技の確率アセットからの数値 */
		private int m_SamuraiAIDownAttackRate;

		/** 侍用AI救済措置技の確率アセットからの数値 */
		private int m_SamuraiAIWishDownAttackRate;

		/** 反射ボーナス_ダメージ補正率アセットからの数値 */
		private int m_CounterDamageAttackRate;

		/** クリティカル計算用定数 */
		private int m_CriticalRateNumber;

		/** 命中計算用定数 */
		private int m_HitRateNumber;
		/// <summary>
		/// Second hit-rate constant, read by getByte immediately after m_HitRateNumber; neither is
		/// scaled.
		/// </summary>
		private int m_HitRateNumber2;

		/** 全体補正 */
		private int m_WholeCriticalRate;

		/** クリティカル発生最大値 */
		private float m_CriticalRateMax;

		/** 命中率165％を最大値とする */
		private float m_HitRateMax;

		/** デバフ解除無効になっているデバフに輪転すると無効解除されるが、その時に状態異常回復した時の回復割合 */
		private float m_NegativeClear;

		/** パラメータ効果倍率 */
		private float[] m_PowerRate;

		/** ステータス二次方程式の乗数 */
		public int	StatusSecMulti { get{ return( m_StatusSecMulti );	} }

		/** 逃げる確立（1対1のみ）（100分率） */
		public int	EscapeRateSolo { get{ return( m_EscapeRateSolo );	} }

		/** カウンターによるダメージ倍率（100分率） */
		public int	CounterDamageRate { get{ return( m_CounterDamageRate );	} }

		/** くのいちによる追撃開始確率：通常 */
		public int	KunoichiPursuitNormal { get{ return( m_KunoichiPursuitNormal );	} }
		/** くのいちによる追撃開始確率：相性 */
		public int	KunoichiPursuitElement { get{ return( m_KunoichiPursuitElement );	} }
		/** くのいちによる追撃開始確率：得物 */
		public int	KunoichiPursuitWeapon { get{ return( m_KunoichiPursuitWeapon );	} }
		/** くのいちによる追撃開始確率算出時の補正：基礎レート */
		public int	KunoichiPursuitCalcBaseRate { get{ return( m_KunoichiPursuitCalcBaseRate );	} }
		/** くのいちによる追撃開始確率算出時の補正：くのいち */
		public int	KunoichiPursuitCalcKunoichi { get{ return( m_KunoichiPursuitCalcKunoichi );	} }

		/** チャクラ獲得値の算出に使用する定数 */
		public int	GetAverageChakra { get{ return( m_GetAverageChakra ); } }
		/// <summary>
		/// Returns the raw getInt value; the main and sub constants are read right after the
		/// average one.
		/// </summary>
		public int	GetMainChakra { get{ return( m_GetMainChakra ); } }
		public int	GetSubChakra { get{ return( m_GetSubChakra ); } }

		/** PVPターンの最大処理時間（秒） */
		public int	PvpTurnMax { get{ return( m_PvpTurnMax );	} }

		/** PVPのダメージ倍率（100分率） */
		public float PvpDamageRate { get{ return (m_PvpDamageRate / 100.0f); } }

		/** チャクラ獲得値の算出に使用する定数 */
		public int	GetPvpAverageChakra { get{ return( m_GetPvpAverageChakra ); } }
		/// <summary>
		/// PvP copy of the chakra gain constants, read in the same average, main, sub order right
		/// after m_PvpDamageRate.
		/// </summary>
		public int	GetPvpMainChakra { get{ return( m_GetPvpMainChakra ); } }
		public int	GetPvpSubChakra { get{ return( m_GetPvpSubChakra ); } }

		/// <summary>
		/// The PvP AI rate getters return the stored int unchanged, unlike PvpDamageRate, which
		/// converts its percentage on each read, for example 120 becoming 1.2f.
		/// </summary>
		public int	PvpSpecialAttack2Rate { get { return (m_PvpSpecialAttack2Rate); } }
		public int	PvpSpecialAttackRate{ get { return (m_PvpSpecialAttackRate); } }
		public int	PvpHealHPRate{ get { return (m_PvpHealHPRate); } }
		/// <summary>
		/// Backed by a field declared after the rest of its group but loaded fourth in the block.
		/// </summary>
		public int	PvpClearNegativeAllRate{ get { return (m_PvpClearNegativeAllRate); } }
		public int	PvpClearNegativeParameterAllRate{ get { return (m_PvpClearNegativeParameterAllRate); } }
		public int	PvpClearNegativeStatusAllRate{ get { return (m_PvpClearNegativeStatusAllRate); } }
		public int	PvpClearNegativeParameterRate{ get { return (m_PvpClearNegativeParameterRate); } }
		public int	PvpClearNegativeStatusRate{ get { return (m_PvpClearNegativeStatusRate); } }
		public int	PvpClearPositiveAllRate{ get { return (m_PvpClearPositiveAllRate); } }
		public int	PvpClearPositiveParameterAllRate{ get { return (m_PvpClearPositiveParameterAllRate); } }
		public int	PvpClearPositiveStatusAllRate{ get { return (m_PvpClearPositiveStatusAllRate); } }
		public int	PvpClearPositiveParameterRate{ get { return (m_PvpClearPositiveParameterRate); } }
		public int	PvpClearPositiveStatusRate{ get { return (m_PvpClearPositiveStatusRate); } }
		public int	PvpMagicAttackAllRate{ get { return (m_PvpMagicAttackAllRate); } }
		public int	PvpPhysicalAttackAllRate{ get { return (m_PvpPhysicalAttackAllRate); } }
		public int	PvpMagicAttackRate{ get { return (m_PvpMagicAttackRate); } }
		public int	PvpPhysicalAttackRate{ get { return (m_PvpPhysicalAttackRate); } }
		public int	PvpSupportPositiveAllRate{ get { return (m_PvpSupportPositiveAllRate); } }
		public int	PvpSupportPositiveRate{ get { return (m_PvpSupportPositiveRate); } }
		public int	PvpSupportNegativeAllRate{ get { return (m_PvpSupportNegativeAllRate); } }
		public int	PvpSupportNegativeRate{ get { return (m_PvpSupportNegativeRate); } }
		public int	PvpSpecialMoveRate{ get { return (m_PvpSpecialMoveRate); } }

		/** チャクラの初期計算式に使用する定数 */
		public int GetChakraInitialValue(Samurai.App.Common.eWeaponType wtype)
		{
			// Indexes the twelve-slot array by the enum's integer value; slots not written by load
			// stay 0, and a negative value or one of 12 or more throws IndexOutOfRangeException.
			return m_ChakraInitialValue[(int)wtype];
		}

		/** 各モーション終了時に上昇するチャクラ量 */
		public int	ChakraAddByAction{ get{ return m_ChakraAddByAction; } }

		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：奥義２ */
		public int	AutoCommandSpecialAttack2Rate { get { return (m_AutoCommandSpecialAttack2Rate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：奥義 */
		public int	AutoCommandSpecialAttackRate{ get { return (m_AutoCommandSpecialAttackRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：回復 */
		public int	AutoCommandHealHPRate{ get { return (m_AutoCommandHealHPRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ全解除 */
		public int	AutoCommandClearNegativeAllRate{ get { return (m_AutoCommandClearNegativeAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ解除変化 */
		public int	AutoCommandClearNegativeParameterAllRate{ get { return (m_AutoCommandClearNegativeParameterAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ解除状態 */
		public int	AutoCommandClearNegativeStatusAllRate{ get { return (m_AutoCommandClearNegativeStatusAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ解除（個別） */
		public int	AutoCommandClearNegativeParameterRate{ get { return (m_AutoCommandClearNegativeParameterRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ネガティブ状態解除（個別） */
		public int	AutoCommandClearNegativeStatusRate{ get { return (m_AutoCommandClearNegativeStatusRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ解除 */
		public int	AutoCommandClearPositiveAllRate{ get { return (m_AutoCommandClearPositiveAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ変化解除 */
		public int	AutoCommandClearPositiveParameterAllRate{ get { return (m_AutoCommandClearPositiveParameterAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ状態解除 */
		public int	AutoCommandClearPositiveStatusAllRate{ get { return (m_AutoCommandClearPositiveStatusAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ変化解除（個別） */
		public int	AutoCommandClearPositiveParameterRate{ get { return (m_AutoCommandClearPositiveParameterRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：ポジティブ状態解除（個別） */
		public int	AutoCommandClearPositiveStatusRate{ get { return (m_AutoCommandClearPositiveStatusRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：魔法全体 */
		public int	AutoCommandMagicAttackAllRate{ get { return (m_AutoCommandMagicAttackAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：物理全体 */
		public int	AutoCommandPhysicalAttackAllRate{ get { return (m_AutoCommandPhysicalAttackAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：魔法 */
		public int	AutoCommandMagicAttackRate{ get { return (m_AutoCommandMagicAttackRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：物理 */
		public int	AutoCommandPhysicalAttackRate{ get { return (m_AutoCommandPhysicalAttackRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：味方ポジティブ全体 */
		public int	AutoCommandSupportPositiveAllRate{ get { return (m_AutoCommandSupportPositiveAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：味方ポジティブ */
		public int	AutoCommandSupportPositiveRate{ get { return (m_AutoCommandSupportPositiveRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：敵ネガティブ全体 */
		public int	AutoCommandSupportNegativeAllRate{ get { return (m_AutoCommandSupportNegativeAllRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：敵ネガティブ */
		public int	AutoCommandSupportNegativeRate{ get { return (m_AutoCommandSupportNegativeRate); } }
		/** 終了時にオートコマンドを必要とする奥義使用の発動確率：特殊技 */
		public int	AutoCommandSpecialMoveRate{ get { return (m_AutoCommandSpecialMoveRate); } }

		/// <summary>
		/// Returns the live array, not a copy, so a caller writing into it changes the value for
		/// each later caller; load zeroes the NONE slot and then writes seven ints into slots 1
		/// through 7.
		/// </summary>
		public int[] AllAttackStartRate { get { return m_AllAttackStartRate; } }

		/** ダメージ計算の補正係数１ (100分率） */
		public int	DamageAttack { get{ return( m_DamageAttack ); } }
		/** ダメージ計算の補正係数２ (100分率） */
		public int	DamageDefense { get{ return( m_DamageDefense ); } }

		/** パラメータ倍率ごとの乗算係数 */
		public int	EnemyParamRate { get{ return( m_EnemyParamRate ); } }

		/** 混乱時の特殊防御の減算レート（100分率） */
		public float	DownSpDefRate { get{ return (m_DownSpDefRate); } }

		/** 混乱時の特殊魔防の減算レート（100分率） */
		public float	DownSpMDefRate { get{ return (m_DownSpMDefRate); } }

		/** 混乱時の運の減算レート（100分率） */
		public float	DownLuckRate { get{ return (m_DownLuckRate); } }

		/** 弱点属性時のノーマルダメージへの補正（100分率） */
		public float	DamageRateWeak { get{ return( m_DamageRateWeak ); } }

		/** クリティカルによるダメージ補正（100分率） */
		public float	DamageRateCritical { get{ return( m_DamageRateCritical ); } }

		/** PVPのチャクラ初期計算式に使用する定数 */
		public int GetPvpChakraInitialValue(Samurai.App.Common.eWeaponType wtype)
		{
			// Same lookup as GetChakraInitialValue over the separate PvP array: unwritten slots
			// return 0 and indexes outside 0 to 11 throw.
			return m_PvpChakraInitialValue[(int)wtype];
		}

		/** 物理攻撃による待機主導権スタック確率（1/100済み） */
		public float	StunRatePhysicalAttack
		{
			get
			{
				// The field was multiplied by 0.01f in load, so the getter returns a fraction: an
				// asset value of 25 comes back as 0.25f.
				return	( m_StunRatePhysicalAttack );
			}
		}

		/** 毒の継続ダメージ */
		public int	PoisonDamage1 { get{ return( m_PoisonDamage1 ); } }
		/// <summary>
		/// Returns the second getByte poison value as stored.
		/// </summary>
		public int	PoisonDamage2 { get{ return( m_PoisonDamage2 ); } }

		/** 恐怖の怯み率 */
		public int	FearBreak { get{ return( m_FearBreak ); } }
		/// <summary>
		/// Returned as read, with no percentage conversion.
		/// </summary>
		public int	FearGetaway { get{ return( m_FearGetaway ); } }

		/** 不調のMP減少量 */
		public int	DebilityMP { get{ return( m_DebilityMP ); } }
		/// <summary>
		/// Returned as read by getByte.
		/// </summary>
		public int	DebilityDamage { get{ return( m_DebilityDamage ); } }

		/** 老化による防御時追加ダメージ */
		public int	AgeParamRate { get{ return( m_AgeParamRate ); } }

		/** 激怒のパラメータ増減値（比率） */
		public int	AngryParamAtkRate { get{ return( m_AngryParamAtkRate ); } }
		/// <summary>
		/// Unscaled integer, as read right after the attack value.
		/// </summary>
		public int	AngryParamDefRate { get{ return( m_AngryParamDefRate ); } }

		/** クリティカルによる待機主導権スタックレート */
		public float		CriticalRateStun
		{
			get
			{
				// Already scaled at load as getByte() * 0.01f, so a stored 50 reads back as 0.5f.
				return( m_CriticalRateStun );
			}
		}

		/** 支援行動による待機ゲージ増加率 */
		public float		SupportActionRateStun
		{
			get
			{
				// Also scaled by 0.01f at load, so callers receive a fraction rather than the
				// percentage held in the asset.
				return( m_SupportActionRateStun );
			}
		}

		/** 味方通常攻撃時に回復するMP */
		public int	MPRecoveryByAttackNormal { get{ return( m_MPRecoveryByAttackNormal ); } }
		/// <summary>
		/// Weak and critical recovery values are returned exactly as read by getShort.
		/// </summary>
		public int	MPRecoveryByAttackWeak { get{ return( m_MPRecoveryByAttackWeak ); } }
		public int	MPRecoveryByAttackCritical { get{ return( m_MPRecoveryByAttackCritical ); } }

		/** 滑走厄介確率 */
		public float		SlipRate
		{
			get
			{
				// Returns the getByte() * 0.01f value from load; a stored 100 yields 1.0f.
				return( m_SlipRate );
			}
		}

		/** 全攻撃ボーナス確率 */
		public uint		BonusRateAllAttack{ get { return m_BonusRateAllAttack; } }
		/// <summary>
		/// These getters are typed uint over getByte values, so they cannot be negative.
		/// </summary>
		public uint		BonusRateAllAttackFinish{ get { return m_BonusRateAllAttackFinish; } }
		public uint		BonusRateWeak{ get { return m_BonusRateWeak; } }
		public uint		BonusRateCritical{ get { return m_BonusRateCritical; } }

		/** 連携の親密度別入力確率　A */
		public int CooperationAIntimacy{ get{ return m_CooperationAIntimacy; } }
		/// <summary>
		/// Rate for tier A, read by getByte right after the tier's getShort intimacy value.
		/// </summary>
		public int CooperationARate{ get{ return m_CooperationARate; } }

		/** 連携の親密度別入力確率　B */
		public int CooperationBIntimacy{ get{ return m_CooperationBIntimacy; } }
		public int CooperationBRate{ get{ return m_CooperationBRate; } }

		/** 連携の親密度別入力確率　C */
		public int CooperationCIntimacy{ get{ return m_CooperationCIntimacy; } }
		public int CooperationCRate{ get{ return m_CooperationCRate; } }

		/** 連携の親密度別入力確率　D */
		public int CooperationDIntimacy{ get{ return m_CooperationDIntimacy; } }
		/// <summary>
		/// Tier D rate, the last value of the four cooperation pairs.
		/// </summary>
		public int CooperationDRate{ get{ return m_CooperationDRate; } }

		/** 追撃による特定決めボーナスに追加で追加される補正_クリティカル */
		public float PursuitDamageRateCritical => m_PursuitDamageRateCritical;

		/** 追撃による特定決めボーナスに追加で追加される補正_全体攻撃 */
		public float PursuitDamageRateAttackForAll => m_PursuitDamageRateAttackForAll;

		/** 追撃による特定決めボーナスに追加で追加される補正_フィニッシュ外し(###0.5が入っていたので「5」) */
		public float PursuitDamageRateFailedInstantDeath => m_PursuitDamageRateFailedInstantDeath;

		/** 追撃による特定決めボーナスの命中率補正の全体値 */
		public int[] PursuitHitRateAttackForAll => m_PursuitHitRateAttackForAll;
		/// <summary>
		/// Bounds-checked read of the five-entry hit-rate array: an index outside 0 to 4 yields 0
		/// instead of throwing, so num = 5 or num = -1 both return 0, while num = 2 returns the
		/// third getByte value of that loop.
		/// </summary>
		public int getPursuitHitRateAttackForAll(int num)
		{
			// The check uses Length while load's loop reads a literal five values, so the array
			// size and that loop count have to agree.
			if(num < 0 || num >= m_PursuitHitRateAttackForAll.Length) return 0;
			return m_PursuitHitRateAttackForAll[num];
		}

		/** 侍のAI用の各種確率 */
		public int SamuraiAIHealHPRate => m_SamuraiAIHealHPRate;
		/// <summary>
		/// Each SamuraiAI getter returns its getByte-loaded field unchanged.
		/// </summary>
		public int SamuraiAIHealHPAllRate => m_SamuraiAIHealHPAllRate;
		public int SamuraiAISpecialAttack2BossRate => m_SamuraiAISpecialAttack2BossRate;
		public int SamuraiAISpecialAttackBossRate => m_SamuraiAISpecialAttackBossRate;
		public int SamuraiAISpecialAttack2Rate => m_SamuraiAISpecialAttack2Rate;
		public int SamuraiAISpecialAttackRate => m_SamuraiAISpecialAttackRate;
		public int SamuraiAIPhysicalAttackDownRate => m_SamuraiAIPhysicalAttackDownRate;
		public int SamuraiAIPhysicalAttackStunRate => m_SamuraiAIPhysicalAttackStunRate;
		public int SamuraiAIPhysicalAttackHPCostDownRate => m_SamuraiAIPhysicalAttackHPCostDownRate;
		public int SamuraiAIPhysicalAttackHPCostStunRate => m_SamuraiAIPhysicalAttackHPCostStunRate;
		public int SamuraiAIMagicAttackDownRate => m_SamuraiAIMagicAttackDownRate;
		public int SamuraiAIMagicAttackStunRate => m_SamuraiAIMagicAttackStunRate;
		public int SamuraiAIClearNegativeAllRate => m_SamuraiAIClearNegativeAllRate;
		public int SamuraiAIClearNegativeParameterAllRate => m_SamuraiAIClearNegativeParameterAllRate;
		public int SamuraiAIClearNegativeStatusAllRate => m_SamuraiAIClearNegativeStatusAllRate;
		public int SamuraiAIClearNegativeParameterRate => m_SamuraiAIClearNegativeParameterRate;
		public int SamuraiAIClearNegativeStatusRate => m_SamuraiAIClearNegativeStatusRate;
		public int SamuraiAIClearPositiveAllRate => m_SamuraiAIClearPositiveAllRate;
		public int SamuraiAIClearPositiveParameterAllRate => m_SamuraiAIClearPositiveParameterAllRate;
		public int SamuraiAIClearPositiveStatusAllRate => m_SamuraiAIClearPositiveStatusAllRate;
		public int SamuraiAIClearPositiveParameterRate => m_SamuraiAIClearPositiveParameterRate;
		public int SamuraiAIClearPositiveStatusRate => m_SamuraiAIClearPositiveStatusRate;
		public int SamuraiAISupportPositiveAllRate => m_SamuraiAISupportPositiveAllRate;
		public int SamuraiAISupportPositiveRate => m_SamuraiAISupportPositiveRate;
		public int SamuraiAISupportNegativeAllRate => m_SamuraiAISupportNegativeAllRate;
		public int SamuraiAISupportNegativeRate => m_SamuraiAISupportNegativeRate;
		public int SamuraiAISpecialMoveRate => m_SamuraiAISpecialMoveRate;
		public int SamuraiAINormalAttackStunRate => m_SamuraiAINormalAttackStunRate;
		public int SamuraiAINormalAttackDownRate => m_SamuraiAINormalAttackDownRate;
		/// <summary>
		/// Last of the AI rates in both declaration and load order.
		/// </summary>
		public int SamuraiAINormalAttackRate => m_SamuraiAINormalAttackRate;


		/** 属性不利が与えるダメージ量（100分率） */
		public int ElementAdvantage => m_ElementAdvantage;

		/** 属性優位が与えるダメージ量（100分率） */
		public int ElementDisadvantage => m_ElementDisadvantage;

		/** ダメージの振れ幅(100分率) */
		public float DamageFluctuation => m_DamageFluctuation;

		/** 必殺の達成パラメータ */
		public int FullAttackParameter => m_FullAttackParameter;

		/** 必殺発動X連 */
		public int FullAttackX => m_FullAttackX;

		/** 対人戦用の味方通常攻撃時に回復するMP */
		public int MPRecoveryByAttackNormalPvP => m_MPRecoveryByAttackNormalPvP;
		/// <summary>
		/// PvP weak and critical recovery values, returned as read by getShort.
		/// </summary>
		public int MPRecoveryByAttackWeakPvP => m_MPRecoveryByAttackWeakPvP;
		public int MPRecoveryByAttackCriticalPvP => m_MPRecoveryByAttackCriticalPvP;

		/** 侍用AI全滅技の確率アセットからの数値 */
		public int SamuraiAIDownAttackRate => m_SamuraiAIDownAttackRate;

		/** 侍用AI救済措置技の確率アセットからの数値 */
		public int SamuraiAIWishDownAttackRate => m_SamuraiAIWishDownAttackRate;

		/** 反射ボーナス_ダメージ補正率アセットからの数値 */
		public int CounterDamageAttackRate => m_CounterDamageAttackRate;

		/** クリティカル計算用定数 */
		public int CriticalRateNumber => m_CriticalRateNumber;

		/** 命中計算用定数 */
		public int HitRateNumber => m_HitRateNumber;
		/// <summary>
		/// Returned as the raw getByte value.
		/// </summary>
		public int HitRateNumber2 => m_HitRateNumber2;

		/** 全体補正 */
		public int WholeCriticalRate => m_WholeCriticalRate;
		/** クリティカル発生最大値 */
		public float CriticalRateMax => m_CriticalRateMax;

		/** 命中率165％を最大値とする */
		public float HitRateMax => m_HitRateMax;

		/** デバフ解除無効になっているデバフに輪転すると無効解除されるが、その時に状態異常回復した時の回復割合 */
		public float NegativeClear => m_NegativeClear;

		/** パラメータ効果倍率 */
		public float getPowerRate(Samurai.App.Common.eBattleParameter bp)
		{
			// Enum values are shifted down by one, so eBattleParameter value 1 reads slot 0 and
			// value 14 reads slot 13; value 0 gives index -1 and throws IndexOutOfRangeException,
			// as does any value above 14.
			int num = (int)bp - 1;
			// m_PowerRate is created only in load, so calling this before load throws
			// NullReferenceException.
			var ret = m_PowerRate[num];
			return ret;
		}

		/** アセットより読み込み */
		public void	load( cBinaryReader reader)
		{
			// ステータス二次方程式の乗数
			m_StatusSecMulti		= reader.getInt();

			// 逃げる確立（1対1のみ）	(100分率)
			m_EscapeRateSolo		= reader.getInt();

			// カウンターによるダメージ倍率（100分率）
			m_CounterDamageRate		= reader.getInt();

			// くのいちによる追撃開始確率：通常
			m_KunoichiPursuitNormal	= reader.getInt();
			// くのいちによる追撃開始確率：相性
			m_KunoichiPursuitElement	= reader.getInt();
			// くのいちによる追撃開始確率：得物
			m_KunoichiPursuitWeapon	= reader.getInt();
			// くのいちによる追撃開始確率算出時の補正：基礎レート
			m_KunoichiPursuitCalcBaseRate	= reader.getInt();
			// くのいちによる追撃開始確率算出時の補正：くのいち
			m_KunoichiPursuitCalcKunoichi	= reader.getInt();

			// チャクラ獲得値の算出に使用する定数
			m_GetAverageChakra		= reader.getInt();
			// Reads take no offset, so values arrive strictly in call order; inserting, removing
			// or changing the width of any read here shifts the value of each read after it.
			m_GetMainChakra			= reader.getInt();
			m_GetSubChakra			= reader.getInt();

			// PVPターンの最大処理時間（秒）	
			m_PvpTurnMax		= reader.getInt();

			// PVPのダメージ倍率（100分率）
			m_PvpDamageRate		= reader.getInt();

			// チャクラ獲得値の算出に使用する定数
			m_GetPvpAverageChakra	= reader.getInt();
			// PvP chakra constants, read in the same average, main, sub order as the set above.
			m_GetPvpMainChakra		= reader.getInt();
			m_GetPvpSubChakra		= reader.getInt();

			// PvPのAI動作で使う判定レートを導き出すためにコマンド引数を再取得する処理で使う数値
			m_PvpSpecialAttack2Rate					= reader.getInt();
			// The PvP AI block is twenty-two getInt calls, from m_PvpSpecialAttack2Rate through
			// m_PvpSpecialMoveRate.
			m_PvpSpecialAttackRate					= reader.getInt();
			m_PvpHealHPRate							= reader.getInt();
			// Read here even though its field is declared later in the class.
			m_PvpClearNegativeAllRate				= reader.getInt();
			m_PvpClearNegativeParameterAllRate		= reader.getInt();
			m_PvpClearNegativeStatusAllRate			= reader.getInt();
			m_PvpClearNegativeParameterRate			= reader.getInt();
			m_PvpClearNegativeStatusRate			= reader.getInt();
			m_PvpClearPositiveAllRate				= reader.getInt();
			m_PvpClearPositiveParameterAllRate		= reader.getInt();
			m_PvpClearPositiveStatusAllRate			= reader.getInt();
			m_PvpClearPositiveParameterRate			= reader.getInt();
			m_PvpClearPositiveStatusRate			= reader.getInt();
			m_PvpMagicAttackAllRate					= reader.getInt();
			m_PvpPhysicalAttackAllRate				= reader.getInt();
			m_PvpMagicAttackRate					= reader.getInt();
			m_PvpPhysicalAttackRate					= reader.getInt();
			m_PvpSupportPositiveAllRate				= reader.getInt();
			m_PvpSupportPositiveRate				= reader.getInt();
			m_PvpSupportNegativeAllRate				= reader.getInt();
			m_PvpSupportNegativeRate				= reader.getInt();
			m_PvpSpecialMoveRate					= reader.getInt();

			// チャクラの初期計算式に使用する定数
			m_ChakraInitialValue[(int)Samurai.App.Common.eWeaponType.NormalSword1]	= reader.getUShort();
			// Only six slots of the twelve-element array are written here; the rest keep their
			// default 0, and a reload reuses the same array and overwrites only these six.
			m_ChakraInitialValue[(int)Samurai.App.Common.eWeaponType.NormalSword2]	= reader.getUShort();
			m_ChakraInitialValue[(int)Samurai.App.Common.eWeaponType.NormalSword3]	= reader.getUShort();
			m_ChakraInitialValue[(int)Samurai.App.Common.eWeaponType.BigSword]		= reader.getUShort();
			m_ChakraInitialValue[(int)Samurai.App.Common.eWeaponType.Spear]			= reader.getUShort();
			m_ChakraInitialValue[(int)Samurai.App.Common.eWeaponType.Harisen]		= reader.getUShort();

			// Read as a ushort immediately after the six chakra values and exposed through an int
			// getter.
			m_ChakraAddByAction		= reader.getUShort();

			// 終了時にオートコマンドを必要とする奥義使用の発動確率
			m_AutoCommandSpecialAttack2Rate		= reader.getInt();
			m_AutoCommandSpecialAttackRate		= reader.getInt();
			m_AutoCommandHealHPRate				= reader.getInt();
			m_AutoCommandClearNegativeAllRate	= reader.getInt();
			m_AutoCommandClearNegativeParameterAllRate	= reader.getInt();
			m_AutoCommandClearNegativeStatusAllRate		= reader.getInt();
			m_AutoCommandClearNegativeParameterRate		= reader.getInt();
			m_AutoCommandClearNegativeStatusRate		= reader.getInt();
			m_AutoCommandClearPositiveAllRate			= reader.getInt();
			m_AutoCommandClearPositiveParameterAllRate	= reader.getInt();
			m_AutoCommandClearPositiveStatusAllRate		= reader.getInt();
			m_AutoCommandClearPositiveParameterRate		= reader.getInt();
			m_AutoCommandClearPositiveStatusRate		= reader.getInt();
			m_AutoCommandMagicAttackAllRate				= reader.getInt();
			m_AutoCommandPhysicalAttackAllRate			= reader.getInt();
			m_AutoCommandMagicAttackRate				= reader.getInt();
			m_AutoCommandPhysicalAttackRate				= reader.getInt();
			m_AutoCommandSupportPositiveAllRate			= reader.getInt();
			m_AutoCommandSupportPositiveRate			= reader.getInt();
			m_AutoCommandSupportNegativeAllRate			= reader.getInt();
			m_AutoCommandSupportNegativeRate			= reader.getInt();
			m_AutoCommandSpecialMoveRate				= reader.getInt();
			
			// 各種攻撃倍率（整数での小数として扱う）.
			m_AllAttackStartRate [ (int)Samurai.App.Common.eNumFullAttack.NONE				] = 0;
			// Starting at 1 leaves slot 0 alone, so seven ints are read into slots 1 through 7 of
			// the eight-element array.
			for(int ii = 1; ii < m_AllAttackStartRate.Length; ii++)
				m_AllAttackStartRate[ii] = reader.getInt();

			// ダメージ計算の補正係数１ (100分率）
			m_DamageAttack			= reader.getInt();
			// ダメージ計算の補正係数２ (100分率）
			m_DamageDefense			= reader.getInt();

			// パラメータ倍率ごとの乗算係数
			m_EnemyParamRate		= reader.getInt();

			// 混乱時の特殊防御の減算レート（100分率）
			m_DownSpDefRate		= 0.01f * reader.getInt();

			// 混乱時の特殊魔防の減算レート（100分率）
			m_DownSpMDefRate	= 0.01f * reader.getInt();

			// 混乱時の運の減算レート（100分率）
			m_DownLuckRate		= 0.01f * reader.getInt();

			// 弱点属性時のノーマルダメージへの補正（100分率）
			m_DamageRateWeak		= 0.01f * reader.getInt();

			// クリティカルによるダメージ補正（100分率）
			m_DamageRateCritical	= 0.01f * reader.getInt();

			// PVPのチャクラの初期計算式に使用する定数
			m_PvpChakraInitialValue[(int)Samurai.App.Common.eWeaponType.NormalSword1]	= reader.getUShort();
			// Uses the same six weapon slots as m_ChakraInitialValue; the other six slots of this
			// array also stay 0.
			m_PvpChakraInitialValue[(int)Samurai.App.Common.eWeaponType.NormalSword2]	= reader.getUShort();
			m_PvpChakraInitialValue[(int)Samurai.App.Common.eWeaponType.NormalSword3]	= reader.getUShort();
			m_PvpChakraInitialValue[(int)Samurai.App.Common.eWeaponType.BigSword]		= reader.getUShort();
			m_PvpChakraInitialValue[(int)Samurai.App.Common.eWeaponType.Spear]			= reader.getUShort();
			m_PvpChakraInitialValue[(int)Samurai.App.Common.eWeaponType.Harisen]		= reader.getUShort();

			// 物理攻撃による待機主導権スタック確率（1/100）
			m_StunRatePhysicalAttack	= 0.01f * reader.getInt();

			// 毒の継続ダメージ
			m_PoisonDamage1	= reader.getByte();
			// Second poison value follows the first with no gap.
			m_PoisonDamage2	= reader.getByte();

			// 恐怖の怯み率
			m_FearBreak		= reader.getByte();
			m_FearGetaway	= reader.getByte();

			// 不調のMP減少量
			m_DebilityMP	= reader.getByte();
			m_DebilityDamage	= reader.getByte();

			// 老化による防御時追加ダメージ
			m_AgeParamRate	= reader.getByte();

			// 激怒のパラメータ増減値（比率）
			m_AngryParamAtkRate	= reader.getByte();
			m_AngryParamDefRate	= reader.getByte();

			// クリティカルによる待機主導権スタックレート
			m_CriticalRateStun	= reader.getByte() * 0.01f;

			// 支援行動による待機ゲージ増加率
			m_SupportActionRateStun	= reader.getByte() * 0.01f;

			// 味方通常攻撃時に回復するMP
			m_MPRecoveryByAttackNormal	= reader.getShort();
			m_MPRecoveryByAttackWeak	= reader.getShort();
			m_MPRecoveryByAttackCritical	= reader.getShort();

			// 滑走厄介突破確率
			m_SlipRate	= reader.getByte() * 0.01f;

			// 各種ボーナス確率
			m_BonusRateAllAttack = reader.getByte();
			// Each bonus byte is stored in its uint field without scaling.
			m_BonusRateAllAttackFinish	= reader.getByte();
			m_BonusRateWeak	= reader.getByte();
			m_BonusRateCritical	= reader.getByte();

			// 連携の親密度別入力確率　A
			m_CooperationAIntimacy	= reader.getShort();
			// Tier rate byte read directly after the tier's short intimacy; tiers B, C and D
			// repeat this short-then-byte pattern.
			m_CooperationARate		= reader.getByte();

			// 連携の親密度別入力確率　B
			m_CooperationBIntimacy	= reader.getShort();
			m_CooperationBRate		= reader.getByte();

			// 連携の親密度別入力確率　C
			m_CooperationCIntimacy	= reader.getShort();
			m_CooperationCRate		= reader.getByte();

			// 連携の親密度別入力確率　D
			m_CooperationDIntimacy	= reader.getShort();
			m_CooperationDRate		= reader.getByte();

			// 追撃による特定決めボーナスに追加で追加される補正_クリティカル
			m_PursuitDamageRateCritical = reader.getByte() * 0.01f;
			// 追撃による特定決めボーナスに追加で追加される補正_全体攻撃
			m_PursuitDamageRateAttackForAll = reader.getByte() * 0.01f;
			// 追撃による特定決めボーナスに追加で追加される補正_フィニッシュ外し(###0.5が入っていたので「5」)
			m_PursuitDamageRateFailedInstantDeath = reader.getByte() * 0.01f;

			// 追撃による特定決めボーナスの命中率補正の全体値
			for(int ii = 0; ii < 5; ii++)
				m_PursuitHitRateAttackForAll[ii] = reader.getByte();

			// 侍のAI用の各種確率
			m_SamuraiAIHealHPRate = reader.getByte();
			// The AI reads follow declaration order at one getByte each, thirty in all, ending at
			// m_SamuraiAINormalAttackRate.
			m_SamuraiAIHealHPAllRate = reader.getByte();
			m_SamuraiAISpecialAttack2BossRate = reader.getByte();
			m_SamuraiAISpecialAttackBossRate = reader.getByte();
			m_SamuraiAISpecialAttack2Rate = reader.getByte();
			m_SamuraiAISpecialAttackRate = reader.getByte();
			m_SamuraiAIPhysicalAttackDownRate = reader.getByte();
			m_SamuraiAIPhysicalAttackStunRate = reader.getByte();
			m_SamuraiAIPhysicalAttackHPCostDownRate = reader.getByte();
			m_SamuraiAIPhysicalAttackHPCostStunRate = reader.getByte();
			m_SamuraiAIMagicAttackDownRate = reader.getByte();
			m_SamuraiAIMagicAttackStunRate = reader.getByte();
			m_SamuraiAIClearNegativeAllRate = reader.getByte();
			m_SamuraiAIClearNegativeParameterAllRate = reader.getByte();
			m_SamuraiAIClearNegativeStatusAllRate = reader.getByte();
			m_SamuraiAIClearNegativeParameterRate = reader.getByte();
			m_SamuraiAIClearNegativeStatusRate = reader.getByte();
			m_SamuraiAIClearPositiveAllRate = reader.getByte();
			m_SamuraiAIClearPositiveParameterAllRate = reader.getByte();
			m_SamuraiAIClearPositiveStatusAllRate = reader.getByte();
			m_SamuraiAIClearPositiveParameterRate = reader.getByte();
			m_SamuraiAIClearPositiveStatusRate = reader.getByte();
			m_SamuraiAISupportPositiveAllRate = reader.getByte();
			m_SamuraiAISupportPositiveRate = reader.getByte();
			m_SamuraiAISupportNegativeAllRate = reader.getByte();
			m_SamuraiAISupportNegativeRate = reader.getByte();
			m_SamuraiAISpecialMoveRate = reader.getByte();
			m_SamuraiAINormalAttackStunRate = reader.getByte();
			m_SamuraiAINormalAttackDownRate = reader.getByte();
			m_SamuraiAINormalAttackRate = reader.getByte();

			// 属性不利が与えるダメージ量（100分率）
			m_ElementAdvantage = reader.getByte();

			// 属性優位が与えるダメージ量（100分率）
			m_ElementDisadvantage = reader.getByte();

			// ダメージの振れ幅(100分率)
			m_DamageFluctuation = reader.getByte() * 0.01f;

			// 必殺の達成パラメータ
			m_FullAttackParameter = reader.getShort();

			// 必殺発動X連
			m_FullAttackX = reader.getShort();

			// 味方通常攻撃時に回復するMP
			m_MPRecoveryByAttackNormalPvP	= reader.getShort();
			m_MPRecoveryByAttackWeakPvP		= reader.getShort();
			m_MPRecoveryByAttackCriticalPvP	= reader.getShort();

			// 侍用AI全滅技の確率アセットからの数値
			m_SamuraiAIDownAttackRate = reader.getByte();

			// 侍用AI救済措置技の確率アセットからの数値
			m_SamuraiAIWishDownAttackRate = reader.getByte();

			// 反射ボーナス_ダメージ補正率アセットからの数値
			m_CounterDamageAttackRate = reader.getByte();

			// クリティカル計算用定数
			m_CriticalRateNumber = reader.getByte();

			// 命中計算用定数
			m_HitRateNumber = reader.getByte();
			// Read right after m_HitRateNumber and before m_WholeCriticalRate.
			m_HitRateNumber2 = reader.getByte();

			// 全体補正
			m_WholeCriticalRate = reader.getByte();
			//クリティカル発生最大値
			m_CriticalRateMax = reader.getByte() * 0.01f;

			//命中率165％を最大値とする
			m_HitRateMax = reader.getByte() * 0.01f;

			// デバフ解除無効になっているデバフに輪転すると無効解除されるが、その時に状態異常回復した時の回復割合
			m_NegativeClear = reader.getUShort();

			//パラメータ効果倍率
			m_PowerRate = new float[14];
			// Fourteen ushort values are read here; a new array is created on each load, replacing
			// any earlier one.
			for(int ii = 0; ii < m_PowerRate.Length; ii++)
			{
				// Converts the stored percentage to a factor, so 150 becomes 1.5f and 100 becomes
				// 1.0f; slot ii is what getPowerRate returns for eBattleParameter value ii + 1.
				var source = reader.getUShort() * 0.01f;
				m_PowerRate[ii] = source;
			}
		}
	}
}
