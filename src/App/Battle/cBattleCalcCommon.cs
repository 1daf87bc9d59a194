/**
 *  @file   BattleCalc.cs
 *  @brief  戦闘計算を行うクラス
 */


using System;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/**
	 *  @class  cBattleCalcCommon
	 *  @brief  戦闘計算
	 */
	public class cBattleCalcCommon
	{
		//	CONSTRUCTOR
		//======================================================================
		/**
		 *  @name   Constructor
		 *  @brief  コンストラクタ
		 */
		public cBattleCalcCommon()
		{
		}



		//	PROPERTY
		//======================================================================
		/**
		 *  @brief  パラメータマネージャ
		 *  @return パラメータマネージャ
		 */
		private static cGameParamManager ParamManager
		{
			// Provides static battle formulas and lookups. These cover hit, support, critical,
			// down, stun and slip rolls, damage formulas, and conversions of command actions,
			// weapon effects and skill data into cBattleStatus objects. Tuning constants, range
			// tables and the random generator come from the game's parameter manager, fetched
			// through cGameManager's instance on each property read, so that manager must be ready
			// before any calculation runs. Most probability checks follow one pattern: compute a
			// rate, draw an integer 0–99 from the shared Random, and succeed when the draw does
			// not exceed the rate. Status builders return null when no data or mapping exists, and
			// AddBattleStatus sends a built status to clearing, stun recovery or the samurai's own
			// list.
			get { return cGameManager.GetInstance().ParamManager; }
		}
		
		
		/**
		 *  @brief  バトル定数
		 *  @return バトル定数
		 */
		private static cBattleConstantsData BC
		{
			// Scalar tuning values (rates, caps, multipliers) read fresh from the manager on every
			// access, so changes to the loaded constants apply to the next call.
			get { return ParamManager.BattleConstantsData; }
		}
		
		
		/**
		 *  @brief  バトル定数テーブル
		 *  @return バトル定数テーブル
		 */
		private static cBattleConstantsTableData BCT
		{
			// Range tables whose rows are read as [low, high, rate] by calcSupportAccuracy and
			// calcDown.
			get { return ParamManager.BattleConstantsTableData; }

		}
		
		/**
		 *  @brief  乱数
		 *  @return 乱数
		 */
		private static System.Random Random
		{
			// The manager's shared generator; every roll in this class except calcDamageRandomRate
			// draws from it, so each call advances the same sequence.
			get { return ParamManager.Random; }
		}



		//	METHOD
		//======================================================================
		/**
		 *  @brief  命中率計算
		 *  @param  actorLuck   攻撃者運
		 *  @param  targetLuck  防御者運
		 *  @return 命中したか
		 */
		public static bool calcAccuracy(int actorLuck, int targetLuck)
		{
			bool result = true;
			float hitRate = 0f;
			
			// The luck ratio is only computed for a positive target luck, which also avoids
			// dividing by zero.
			if(0 < targetLuck)
			{
				float hitRateBase = (float)actorLuck / targetLuck;
				// The exponent is stored as a percentage, e.g. HitRateNumber2 50 gives a square
				// root, softening large luck gaps.
				float hitRatePow = (float)Math.Pow(hitRateBase, BC.HitRateNumber2 * 0.01f);
				
				// Worked example: HitRateNumber 90, actor luck 40, target luck 10 and exponent 0.5
				// give 0.9 * 4^0.5 = 1.8, which the cap below then reduces.
				hitRate = BC.HitRateNumber * 0.01f * hitRatePow;
				
			}
			
			// 命中率0対策
			if(targetLuck <= 0 || BC.HitRateMax < hitRate)
			{
				// HitRateMax is a fraction, since the value is scaled to percent only afterwards;
				// a zero or negative target luck jumps straight to the cap.
				hitRate = BC.HitRateMax;
			}
			
			hitRate *= 100;

			// 乱数判定
			float random = Random.Next(100);
			
			// A hit needs draw <= hitRate, so a 95 rate succeeds on draws 0–95 (96 of 100), and
			// even a rate of 0 still hits on a draw of 0.
			if(random - hitRate > 0)
			{
				result = false;
			}
			
			return result;
		}

		/**
		 *  @brief  補助成功率計算
		 *  @param  actorMAtk   攻撃者MAtk
		 *  @param  targetMDef  防御者MDef
		 *  @param  commandParam    補助の威力
		 *  @param  stun        スタン状態か
		 *  @return 命中したか
		 */
		public static bool calcSupportAccuracy(int actorMAtk, int targetMDef, int commandParam, bool stun = false)
		{
			float[,] table = BCT.SupportRate;
			
			bool result = true;
			
			// commandParam is a percentage, so 150 scales the stat ratio by 1.5.
			float supportRate = commandParam / 100.0f;
			
			// A zero or negative MDef is treated as 1. Example: MAtk 200 against MDef 100 with
			// commandParam 150 gives 2 * 1.5 = 3.0.
			float supportActionRate = (float)actorMAtk / (targetMDef <= 0 ? 1 : targetMDef) * supportRate;
			// Capping at 99 keeps huge ratios inside the table's expected domain.
			if(supportActionRate > 99)
			{
				supportActionRate = 99;
			}
			
			float successRate = 0f;
			// The first row whose inclusive [low, high] range contains the value supplies the
			// percent rate. If no row matches, the rate stays 0, which still succeeds on a draw of
			// 0.
			for(int i = 0; i < table.GetLength(0); i++)
			{
				if(table[i,0] <= supportActionRate && table[i,1] >= supportActionRate)
				{
					successRate = table[i,2];
					break;
				}
			}
			
			if(stun)
			{
				// Stun scales the table rate by a constant multiplier before the roll.
				successRate *= BC.SupportActionRateStun;
			}
			
			// 乱数判定
			float random = Random.Next(100);
			
			// Success needs draw <= successRate on the 0–99 draw.
			if(random - successRate > 0)
			{
				result = false;
			}
			
			return result;
		}
		
		
		/**
		 *  @brief  確定クリティカル率計算
		 *  @param  actorSp 攻撃者スペシャル
		 *  @param  targetSp    防御者スペシャル
		 *  @param  allAttack   全体攻撃かどうか
		 *  @param  stun    スタン判定
		 *  @return 確定クリティカル率
		 */
		public static float calcCriticalRate(int actorSp, int targetSp, bool allAttack = false, bool stun = false)
		{
			float crtirialRate = 0f;
			
			// As in calcAccuracy, a non-positive target value skips the ratio and falls to the cap
			// below.
			if(0 < targetSp)
			{
				// Example: CriticalRateNumber 20 with Sp 150 against 100 gives 0.2 * 1.5 = 0.3,
				// i.e. 30 after the percent scaling.
				crtirialRate = BC.CriticalRateNumber * 0.01f * actorSp / targetSp;
				
			}

			// 確定クリティカル0対策
			if(targetSp <= 0 || BC.CriticalRateMax < crtirialRate)
			{
				crtirialRate = BC.CriticalRateMax;
			}
			
			// From here on the value is on a 0–100 scale, and callers such as calcCritical compare
			// it with a 0–99 draw.
			crtirialRate *= 100;
			
			if(allAttack)
			{
				//全体攻撃時はクリティカル率減少
				crtirialRate = crtirialRate * BC.WholeCriticalRate / 100;
			}

			if(stun)
			{
				// The stun multiplier is applied last, after any whole-attack reduction.
				crtirialRate *= BC.CriticalRateStun;
			}
			
			return crtirialRate;
		}

		/**
		 *  @brief  確定クリティカル判定
		 *  @param  actorSp 攻撃者スペシャル
		 *  @param  targetSp    防御者スペシャル
		 *  @param  allAttack   全体攻撃かどうか
		 *  @param  stun    スタン判定
		 *  @return クリティカルしたか
		 */
		public static bool calcCritical(int actorSp, int targetSp, bool allAttack = false, bool stun = false)
		{
			bool result = true;
			
			float critRate = calcCriticalRate(actorSp, targetSp, allAttack, stun);
			
			// Unlike calcAccuracy, a rate of zero or less never succeeds, because the draw of 0 is
			// excluded by this early return.
			if(critRate <= 0.0f)
			{
				return false;
			}
			
			// 乱数判定
			float random = Random.Next(100);
			
			// Crit on draw <= critRate; a 15 rate succeeds on draws 0–15.
			if(random - critRate > 0)
			{
				result = false;
			}
			
			return result;
		}
		
		/**
		 *  @brief  基礎ダメージ計算
		 *  @param  attack  攻撃力
		 *  @param  defense 防御力
		 *  @return ダメージ
		 */
		public static int calcBaseDamage(int attack, int defense)
		{
			// Float division truncated toward zero. Example: attack 100, DamageAttack 50, defense
			// 150, DamageDefense 100 gives 5000 / 250 = 20.
			int damage = (int)((float)attack * (float)BC.DamageAttack / ((float)defense + (float)BC.DamageDefense));
			
			return damage;
		}
		
		/**
		 *  @brief  ダウン計算
		 *  @param  actorCare   攻撃者ケア値
		 *  @param  targetCare  防御者ケア値
		 *  @param  resistDown  耐性
		 *  @return ダウンしたか
		 */
		public static bool calcDown(int actorCare, int targetCare, float resistDown = 0.0f)
		{
			// Full resistance (exactly 1.0) skips the table and the roll entirely.
			if(resistDown == 1.0)
			{
				return false;
			}
			
			float[,] table = BCT.DownRate;
			
			bool result = true;
			
			// The 1f literal makes this a float division; a non-positive target care counts as 1.
			// Example: care 30 against 20 gives 1.5.
			float downBase = actorCare / (targetCare <= 0 ? 1f : targetCare);
			if(downBase > 99)
			{
				downBase = 99f;
			}
			
			float successRate = 0f;
			for(int i = 0; i < table.GetLength(0); i++)
			{
				// Same inclusive first-match lookup as calcSupportAccuracy; no match leaves the
				// rate at 0.
				if(table[i,0] <= downBase && table[i,1] >= downBase)
				{
					successRate = table[i,2];
					break;
				}
			}
			
			if(resistDown > 0)
			{
				// Partial resistance scales the rate down linearly, e.g. 0.25 keeps 75% of the
				// table rate.
				float rate = 1 - resistDown;
				successRate *= rate;
			}
			
			// 乱数判定
			float random = Random.Next(100);
			
			// Down succeeds on draw <= successRate.
			if(random - successRate > 0)
			{
				result = false;
			}
			
			return result;
		}
		
		
		/**
		 *  @brief  行動の習熟度取得
		 *  @param  samurai 侍
		 *  @param  data    侍固有情報
		 *  @return 習熟度
		 */
		public static int getCommandLevel(cSamurai samurai, cCommandActionData data)
		{
			// A null samurai or null action data yields level 0 rather than throwing.
			if(null == samurai)
			{
				return 0;
			}
			
			if(null == data)
			{
				return 0;
			}
			
			// The index comes from the samurai's data, and only slots 0–6 are accepted; any other
			// index, including a negative one for an unknown action, also yields 0.
			int index = samurai.Data.getCommandActionIndex(data.ID);
			
			if(0 <= index && index < 7)
			{
				return samurai.Command[index].Level;
			}
			
			return 0;
		}

		/**
		 *  @brief  サポートの対象となる行動の判定を行う
		 *  @param  icon    アイコン
		 *  @return サポートの対象となるなら true
		 */
		public static bool checkSupportAction(eCommandActionIcon icon)
		{
			// Only these four icons count as support targets; Typical, Chakra and any other icon
			// do not.
			switch(icon)
			{
				case eCommandActionIcon.Positive:
				case eCommandActionIcon.Negative:
				case eCommandActionIcon.Special:
				case eCommandActionIcon.Guard:
					
					return true;
				
				case eCommandActionIcon.Typical:
				case eCommandActionIcon.Chakra:
				default:
					
					return false;
			}
		}
		/**
		 *  @brief  サポートの対象となる行動の判定を行う
		 *  @param  data    侍用行動データ
		 *  @return サポートの対象となるなら true
		 */
		public static bool checkSupportAction(cCommandActionData data)
		{
			if(data == null)
			{
				return false;
			}
			
			// Checked in order: the explicit action-ID list, then the Effect1 special type, then
			// the icon, so either of the first two can accept an action whose icon would be
			// rejected.
			if(checkSupportCommandAction(data.ID))
			{
				return true;
			}
			
			if(data.SpecialDataType == eSamuraiSpecialType.Effect1)
			{
				// 術をサポート対象とする
				return true;
			}
			
			return checkSupportAction(data.Icon);
		}
		/**
		 *  @brief  サポートの対象となる行動の判定を行う
		 *  @param  data    敵用行動データ
		 *  @return サポートの対象となるなら true
		 */
		public static bool checkSupportAction(cEnemyActionData data)
		{
			if(data == null)
			{
				return false;
			}
			
			// Enemy actions are judged by icon alone, with no ID list or special type.
			return checkSupportAction(data.Icon);
		}
		/**
		 *  @brief  サポートの対象となる行動の判定を行う
		 *  @param  id  行動ID
		 *  @return サポートの対象となるなら true
		 */
		public static bool checkSupportCommandAction(eCommandAction id)
		{
			// All six listed IDs fall through to true; every other ID is false.
			switch(id)
			{
			case eCommandAction.No228:	// 術
			case eCommandAction.No229:	// 魔
				
			case eCommandAction.No230:	// 忍法
			case eCommandAction.No231:	// 魔法
				
			case eCommandAction.No232:	// 霊
			case eCommandAction.No233:	// 導
				
				return true;
				
			default:
				return false;
			}
		}
		
		
		/**
		 *  @brief  書や巻物の効果レベル取得
		 *  @param  id  行動ID
		 *  @return 効果レベル
		 */
		public static int getEffectLevelFromCommand(eCommandAction id)
		{
			// None short-circuits before the manager lookup; an action without data also gives
			// level 0.
			if(eCommandAction.None == id)
			{
				return 0;
			}
			
			cCommandActionData data = ParamManager.getCommandActionData(id);
			
			if(null == data)
			{
				return 0;
			}
			
			return data.EffectLevel;
		}
		
		/**
		 *  @brief  行動(ID)から戦闘ステータスを生成
		 *  @param  action  行動ID
		 *  @return 戦闘ステータス
		 */
		public static cBattleStatus createBattleStatus(eCommandAction action)
		{
			// Returns null when the manager has no data for the action.
			cCommandActionData data = ParamManager.getCommandActionData(action);
			
			if(null == data)
			{
				return null;
			}
			
			// 生成
			cBattleStatus result = new cBattleStatus(data.AddStatus,
			                                          (int)data.AddStatusParam,
			                                          (int)data.AddStatusTurn,
			                                          data.Name);
			
			return result;
		}
		
		/**
		 *  @brief  武器から戦闘ステータスを生成
		 *  @param  samurai 侍
		 *  @return 戦闘ステータス
		 */
		public static cBattleStatus createBattleStatusFromWeapon(cSamurai samurai)
		{
			if(null == samurai)
			{
				return null;
			}
			
			// Delegates to the weapon overload; a samurai with no weapon also ends in null there.
			return createBattleStatusFromWeapon(samurai.getWeapon());
		}
		
		/**
		 *  @brief  武器から戦闘ステータスを生成
		 *  @param  weapon  武器
		 *  @return 戦闘ステータス
		 */
		public static cBattleStatus createBattleStatusFromWeapon(cWeapon weapon)
		{
			if(null == weapon)
			{
				return null;
			}
			
			// Weapon effects are first mapped to a command action whose data describes the status
			// to apply.
			eCommandAction action = getCommandAction(weapon.Effect);
			
			// An effect with no mapping gives null, so the caller can skip adding a status.
			if(eCommandAction.None == action)
			{
				return null;
			}
			
			cCommandActionData data = ParamManager.getCommandActionData(action);
			
			// 生成
			cBattleStatus result = new cBattleStatus(data.AddStatus,
			                                          (int)data.AddStatusParam,
			                                          (int)data.AddStatusTurn,
			                                          data.Name);
			
			Debug.Log(eTTY.Battle, "ID:"
			                       + result.ID
			                       + " Param:"
			                       + result.Param
			                       + " Turn:"
			                       + result.ActiveTurn
			                       + " Rate:"
			                       + weapon.EffectRatio);
			
			return result;
		}
		
		/**
		 *  @brief  武器効果を行動IDに変換
		 *  @param  effect  武器効果
		 *  @return 行動ID
		 */
		public static eCommandAction getCommandAction(eWeaponEffect effect)
		{
			// Each row pairs a weapon effect with an action ID as ints; the table is rebuilt on
			// every call.
			int[,] table = {
				{ (int)eWeaponEffect.TurnUp,        (int)eCommandAction.No378 },	// 回転率上昇
				{ (int)eWeaponEffect.HpRecovery,    (int)eCommandAction.No396 },	// 生命力回復
				{ (int)eWeaponEffect.SpAtkUp,       (int)eCommandAction.No414 },	// 特攻上昇
				{ (int)eWeaponEffect.SpMAtkUp,      (int)eCommandAction.No432 },	// 特魔上昇
				{ (int)eWeaponEffect.CriticalUp,    (int)eCommandAction.No450 },	// 確定上昇
				{ (int)eWeaponEffect.AvoidanceUp,   (int)eCommandAction.No468 },	// 回避率上昇
				{ (int)eWeaponEffect.FireAtkUp,     (int)eCommandAction.No360 },	// 火攻撃力増強
				{ (int)eWeaponEffect.WaterAtkUp,    (int)eCommandAction.No363 },	// 水攻撃力増強
				{ (int)eWeaponEffect.ThunderAtkUp,  (int)eCommandAction.No366 },	// 雷攻撃力増強
				{ (int)eWeaponEffect.WindAtkUp,     (int)eCommandAction.No369 },	// 風攻撃力増強
				{ (int)eWeaponEffect.LightAtkUp,    (int)eCommandAction.No372 },	// 光攻撃力増強
				{ (int)eWeaponEffect.DarkAtkUp,     (int)eCommandAction.No375 },	// 闇攻撃力増強
			};

			// A linear scan returns the first matching row; an effect missing from the table maps
			// to None.
			for(int i = 0; i < table.GetLength(0); i++)
			{
				if((int)effect == table[i, 0])
				{
					return (eCommandAction)table[i, 1];
				}
			}
			
			return eCommandAction.None;
		}

		/**
		 *  @brief  ワンショットスキルか判定する
		 *  @param  data    行動用侍固有情報
		 *  @return true ならワンショット
		 */
		public static bool checkIsOneShotSkill(cBaseSamuraiSkillData data)
		{
			if(data == null)
			{
				return false;
			}
			
			// Only the listed effects count as one-shot; every other effect, including unlisted
			// future ones, returns false.
			switch(data.Effect)
			{
			case eSkillEffect.CureConfuse:
			case eSkillEffect.QuickActionMyself:
			case eSkillEffect.ClearNegativeStatus:
			case eSkillEffect.AvoidPhysical:
			case eSkillEffect.AvoidMagic:
			case eSkillEffect.AvoidNegativeStatus:
			case eSkillEffect.AddAllAttackCount:
			case eSkillEffect.KunoichiPursuit:
			case eSkillEffect.LastmanStanding:
			case eSkillEffect.RecoveryDown:
			case eSkillEffect.AvoidPhysicalAndMagic:
			case eSkillEffect.AvoidAgainstAction:
			case eSkillEffect.QuickAction:
				return true;
			}
			
			return false;
		}
		
		/**
		 *  @brief  行動統計から戦闘ステータスを生成
		 *  @param  data    行動用侍固有情報
		 *  @return 戦闘ステータス
		 */
		public static cBattleStatus createBattleStatus(cBaseSamuraiSkillData data)
		{
			if(data == null)
			{
				return null;
			}
			
			// The status starts with ID None and is flagged as an ally effect; the switch below
			// assigns the real ID.
			cBattleStatus result = new cBattleStatus(
				eBattleStatus.None,
				(int)data.Param,
				(int)data.Turn,
				data.Name,
				false,
				data.Element,
				data.Sex,
				false,
				false,
				true,	// 味方
				data.TimingSkillEffectEnd
			);
			
			// 属性を考慮:とりあえず武器にのみ対応。術などは自分にかけるため不要。
			result.WeaponType = data.WeaponType;
			
			// Zero turns in the data is stored as -1.
			if(result.ActiveTurn == 0)
			{
				// 0ターンは無期限
				result.ActiveTurn = -1;
			}
			
			// The OneShot flag mirrors the end-timing value copied in by the constructor.
			if(result.TimingSkillEffectEnd == eTimingSkillEffectEnd.OneShot)
			{
				result.OneShot = true;
			}
			
			switch(data.Effect)
			{
			case eSkillEffect.BoostAtk:
				result.ID = eBattleStatus.Atk_Up;
				break;
				
			case eSkillEffect.BoostMAtk:
				result.ID = eBattleStatus.MAtk_Up;
				break;

			case eSkillEffect.BoostDef:
				// Param is a percentage where 100 means unchanged: 120 becomes Def_Up, while 100
				// or 80 become Def_Down. The same threshold is used for MDef and all four Sp
				// stats.
				if(data.Param > 100)
				{
					result.ID = eBattleStatus.Def_Up;
				}
				else
				{
					result.ID = eBattleStatus.Def_Down;
				}
				break;

			case eSkillEffect.BoostMDef:
				if(data.Param > 100)
				{
					result.ID = eBattleStatus.MDef_Up;
				}
				else
				{
					result.ID = eBattleStatus.MDef_Down;
				}
				break;

			case eSkillEffect.BoostAgi:
				result.ID = eBattleStatus.Agi_Up;
				break;

			case eSkillEffect.BoostLuck:
				result.ID = eBattleStatus.Luck_Up;
				break;

			case eSkillEffect.BoostCare:
				result.ID = eBattleStatus.Care_Up;
				break;

			case eSkillEffect.HealHp:
				result.ID = eBattleStatus.HpRegenerate;
				break;
				
			// The weapon type copied above keeps these six effects apart, since they share one ID.
			case eSkillEffect.BoostSword:
			case eSkillEffect.BoostAxe:
			case eSkillEffect.BoostSpear:
			case eSkillEffect.BoostBow:
			case eSkillEffect.BoostGun:
			case eSkillEffect.BoostStaff:
				result.ID = eBattleStatus.Atk_Up;
				break;
				
			case eSkillEffect.BoostMen:
				result.ID = eBattleStatus.SpAtk_Up;
				break;
				
			case eSkillEffect.BoostWomen:
				result.ID = eBattleStatus.SpMAtk_Up;
				break;
				
			case eSkillEffect.BoostPhysical:
				result.ID = eBattleStatus.PhysicalDamage_Up;
				break;
				
			case eSkillEffect.BoostMagic:
				result.ID = eBattleStatus.MagicDamage_Up;
				break;
				
			case eSkillEffect.BoostSamuraiSkillRate:
				result.ID = eBattleStatus.BoostSamuraiSkillRate;
				break;
				
			case eSkillEffect.SuccessHit:
				result.ID = eBattleStatus.DirectHit;
				break;
				
			case eSkillEffect.SuccessCritical:
				result.ID = eBattleStatus.Critical;
				break;
				
			case eSkillEffect.UnderPhysicalDamage:
				result.ID = eBattleStatus.UnderPhysicalDamage_Down;
				break;
				
			case eSkillEffect.UnderMagicDamage:
				result.ID = eBattleStatus.UnderMagicDamage_Down;
				break;

			case eSkillEffect.SuccessNegativeStatus:
				result.ID = eBattleStatus.DirectHitNegativeStatus;
				break;

			case eSkillEffect.BoostHealHP:
				result.ID = eBattleStatus.BoostHeal;
				break;
				
			case eSkillEffect.BoostSpAtk:
				if(data.Param > 100)
				{
					result.ID = eBattleStatus.SpAtk_Up;
				}
				else
				{
					result.ID = eBattleStatus.SpAtk_Down;
				}
				break;
				
			case eSkillEffect.BoostSpDef:
				if(data.Param > 100)
				{
					result.ID = eBattleStatus.SpDef_Up;
				}
				else
				{
					result.ID = eBattleStatus.SpDef_Down;
				}
				break;
				
			case eSkillEffect.BoostSpMAtk:
				if(data.Param > 100)
				{
					result.ID = eBattleStatus.SpMAtk_Up;
				}
				else
				{
					result.ID = eBattleStatus.SpMAtk_Down;
				}
				break;
				
			case eSkillEffect.BoostSpMDef:
				if(data.Param > 100)
				{
					result.ID = eBattleStatus.SpMDef_Up;
				}
				else
				{
					result.ID = eBattleStatus.SpMDef_Down;
				}
				break;
				
			case eSkillEffect.BoostDamage:
				result.ID = eBattleStatus.Damage_Up;
				break;

			case eSkillEffect.UnderFireDamage:
				result.ID = eBattleStatus.Fire_Reduce;
				break;

			case eSkillEffect.UnderWaterDamage:
				result.ID = eBattleStatus.Water_Reduce;
				break;

			case eSkillEffect.UnderThunderDamage:
				result.ID = eBattleStatus.Thunder_Reduce;
				break;

			case eSkillEffect.UnderWindDamage:
				result.ID = eBattleStatus.Wind_Reduce;
				break;

			case eSkillEffect.UnderLightDamage:
				result.ID = eBattleStatus.Light_Reduce;
				break;

			case eSkillEffect.UnderDarkDamage:
				result.ID = eBattleStatus.Dark_Reduce;
				break;

			case eSkillEffect.AvoidDown:
				result.ID = eBattleStatus.AvoidDown;
				break;

			case eSkillEffect.BoostFireDamage:
				result.ID = eBattleStatus.Fire_Up;
				break;

			case eSkillEffect.BoostWaterDamage:
				result.ID = eBattleStatus.Water_Up;
				break;

			case eSkillEffect.BoostThunderDamage:
				result.ID = eBattleStatus.Thunder_Up;
				break;

			case eSkillEffect.BoostWindDamage:
				result.ID = eBattleStatus.Wind_Up;
				break;

			case eSkillEffect.BoostLightDamage:
				result.ID = eBattleStatus.Light_Up;
				break;

			case eSkillEffect.BoostDarkDamage:
				result.ID = eBattleStatus.Dark_Up;
				break;

			case eSkillEffect.UnderDamage:
				result.ID = eBattleStatus.UnderDamage_Down;
				break;

			case eSkillEffect.ReduceCP:
				result.ID = eBattleStatus.ReduceCP;
				break;

			// Effects with no status mapping discard the built object and return null, so callers
			// must null-check.
			default:
				return null;
			}
			
			return result;
		}
		
		/**
		 *  @brief  戦闘ステータス除去の判定
		 *  @param  id  除去対象の戦闘ステータス
		 *  @return 除去対象なら true
		 */
		public static bool checkClearBattleStatus(eBattleStatus id)
		{
			// This depends on enum order: every eBattleStatus whose numeric value lies between
			// Up_Attack and Down_Magic inclusive counts as a clearing status, so reordering the
			// enum changes the result.
			if((int)id >= (int)eBattleStatus.Up_Attack
			   && (int)id <= (int)eBattleStatus.Down_Magic)
			{
				return true;
			}
			
			return false;
		}
		
		/**
		 *  @brief  武器タイプからその武器専用の行クラ攻撃を取得する
		 *  @param  type    武器タイプ
		 *  @return 行動ID	
		 */
		public static eCommandAction getCommandActionConfuse(eWeaponType type)
		{
			// Each weapon type maps to its own confuse-attack action; None or an unknown type
			// yields None.
			switch(type)
			{
			case eWeaponType.Sword:
				return eCommandAction.No570;
				
			case eWeaponType.Axe:
				return eCommandAction.No571;
				
			case eWeaponType.Spear:
				return eCommandAction.No572;

			case eWeaponType.Bow:
				return eCommandAction.No573;

			case eWeaponType.Gun:
				return eCommandAction.No574;

			case eWeaponType.Staff:
				return eCommandAction.No575;

			default:
				return eCommandAction.None;
			}
		}
		
		/**
		 *  @brief      割り込み判定
		 *  @param  data    行動用侍固有情報
		 *  @param  samurai 侍
		 *  @return     解除するなら true
		 */
		public static bool checkInterrupt(cCommandActionData data, cSamurai samurai)
		{
			// True only when both arguments are non-null, the samurai is alive and has an
			// Interrupt set, and the action data itself reports an interrupt.
			if(data == null)
			{
				return false;
			}
			
			if(samurai == null)
			{
				return false;
			}
			
			if(samurai == null)
			{
				return false;
			}
			
			if (samurai.IsDead)
			{
				return false;
			}
			
			if(samurai.Interrupt == null)
			{
				return false;
			}
			
			if(!data.checkInterrupt())
			{
				return false;
			}

			return true;
		}
		
		/**
		 *  @brief      割り込み判定
		 *  @param  data    敵行動用敵固有情報
		 *  @param  samurai 侍
		 *  @return     解除するなら true
		 */
		public static bool checkInterrupt(cEnemyActionData data, cSamurai samurai)
		{
			// Same sequence of checks as the player-action overload, using the enemy action data's
			// own interrupt check.
			if(data == null)
			{
				return false;
			}
			
			if(samurai == null)
			{
				return false;
			}
			
			if(samurai == null)
			{
				return false;
			}
			
			if (samurai.IsDead)
			{
				return false;
			}
			
			if(samurai.Interrupt == null)
			{
				return false;
			}
			
			if(!data.checkInterrupt())
			{
				return false;
			}

			return true;
		}

		/**
		 *  @brief      ステータス追加
		 *  @param  samurai 侍
		 *  @param  status  ステータス
		 */
		public static void AddBattleStatus(cSamurai samurai, cBattleStatus status)
		{
			// status must be non-null because its ID is read first, and samurai must be non-null
			// on the clear and add paths. The three special cases are checked in this order before
			// a normal add.
			if(checkClearBattleStatus(status.ID))
			{
				// バフの削除は解除をスキップする
				eStatusTrend trend = (status.getStatusTrend() == eStatusTrend.Positive) ? eStatusTrend.Negative : eStatusTrend.Positive;
				
				samurai.ClearBattleStatus(trend, status.getBattleStatusType());
				
				return;
			}

			if(status.ID == eBattleStatus.RecoveryDown)
			{
				// 鬼気状態回復ステータスの場合はステータス追加はおこなわない
				
				// 追加ではなく回復する
				RecoveryStun(samurai);

				return;
			}
			
			// Resistance is checked only after the special IDs, so clears and recoveries bypass
			// it.
			if(samurai.resistBattleStatus(status.ID))
			{
				// 各種ステータスに対する耐性を持っているなら、セットは行わない
				return;
			}

			// セット
			samurai.AddBattleStatus(status);
		}
		
		/**
		 *  @brief  戦闘不能耐性の回復
		 *  @param  samurai 侍
		 */
		private static void RecoveryDown(cSamurai samurai)
		{
			// Null or dead samurai are left untouched.
			if(samurai == null)
			{
				return;
			}

			if(samurai.IsDead)
			{
				return;
			}
			
			samurai.clearDown();
		}
		
		/**
		 *  @brief  鬼気状態耐性の回復
		 *  @param  samurai 侍
		 */
		private static void RecoveryStun(cSamurai samurai)
		{
			// Null or dead samurai are left untouched, so a dead unit keeps its stun state.
			if(samurai == null)
			{
				return;
			}

			if(samurai.IsDead)
			{
				return;
			}

			samurai.clearStun();
		}
		
		/**
		 *   @brief スタン計算を行う。
		 *   @param critical             クリティカルかどうか
		 *   @param elementCritical      属性会心かどうか
		 *   @param enableDown           戦闘不能状態が可能か
		 *   @return スタン状態に成功したらtrue
		 */
		public static bool calcStun(bool critical, bool elementCritical, bool enableDown = true)
		{
			// A critical always stuns. An element critical stuns only when enableDown is true;
			// otherwise it falls through to the normal roll.
			if(critical)
			{
				return true;
			}
			
			if(elementCritical)
			{
				if(enableDown)
				{
					return true;
				}
			}
			
			float stunRate = BC.StunRatePhysicalAttack;
			
			bool result = true;
			
			// The draw is scaled to 0.00–0.99, so StunRatePhysicalAttack is a fraction.
			float random = Random.Next(100)*0.01f;
			
			// Stun on draw <= rate; a 0.3 rate succeeds on 31 of 100 draws (0.00–0.30).
			if(random - stunRate > 0)
			{
				result = false;
			}

			Debug.Log(eTTY.Battle, string.Format("calcStun:{0} - {1} = {2}", random, stunRate, result));

			return result;
		}
		
		/**
		 *  @brief  浮遊状態計算
		 *  @return 浮遊状態に成功したら true
		 */
		public static bool calcSlip()
		{
			float slipRate = BC.SlipRate;
			
			bool result = true;
			
			// Same fractional roll as calcStun, compared against SlipRate.
			float random = Random.Next(100)*0.01f;
			
			if(random - slipRate > 0)
			{
				result = false;
			}

			Debug.Log(eTTY.Battle, string.Format("calcSlip:{0} - {1} = {2}", random, slipRate, result));

			return result;
		}
		
		/**
		 *  @brief  浮遊状態計算
		 *  @param  data    行動外部データクラス
		 *  @return 浮遊状態チャレンジしたら true
		 */
		public static bool calcSlip(cCommandActionData data)
		{
			if(data == null)
			{
				return false;
			}

			// Actions without the Slip flag never roll, which leaves the shared generator
			// untouched.
			if(!data.Slip)
			{
				return false;
			}
			
			return calcSlip();
		}
		
		/**
		 *  @brief  浮遊状態計算
		 *  @param  data    敵行動外部データクラス
		 *  @return 浮遊状態チャレンジしたら true
		 */
		public static bool calcSlip(cEnemyActionData data)
		{
			if(data == null)
			{
				return false;
			}

			// Enemy counterpart of the command overload: it rolls only when the enemy action has
			// the Slip flag.
			if(!data.Slip)
			{
				return false;
			}
			
			return calcSlip();
		}
		
		/**
		 *  @brief  属性補正ダメージ計算
		 *  @param  damage  ダメージ
		 *  @param  attack  攻撃属性
		 *  @param  defense 防御属性
		 *  @return 属性補正ダメージ
		 */
		public static int calcDamageByElement(int damage, eElement attack, eElement defense)
		{
			// Non-elemental, Light, Dark and Almighty attacks never get an affinity modifier.
			switch(attack)
			{
			case eElement.None:
			case eElement.Light:
			case eElement.Dark:
			case eElement.Almighty:
				break;
				
			default:
				// If the attack element is the defender's weakness, the advantage percentage
				// applies, e.g. ElementAdvantage 150 turns 200 damage into 300. Otherwise, if the
				// defender's element is the attacker's weakness, the disadvantage percentage
				// applies.
				if(attack == Utility.GetWeakElement(defense))
				{
					damage = (int)(BC.ElementAdvantage * damage / 100);
				}
				else if(defense == Utility.GetWeakElement(attack))
				{
					damage = (int)(BC.ElementDisadvantage * damage / 100);
				}
				break;
			}
			
			return damage;
		}
		
		/**
		 *  @brief  ダメージ値のランダム変化値を計算する
		 *  @return ダメージ値のランダム変化値
		 */
		public static float calcDamageRandomRate()
		{
			// The fluctuation is split evenly around 1.0, so 0.2 gives a multiplier between 0.9
			// and 1.1.
			float fluctuation = BC.DamageFluctuation * 0.5f;
			
			// This draws from UnityEngine.Random, not the parameter manager's generator used by
			// the other rolls.
			return UnityEngine.Random.Range(1.0f - fluctuation, 1.0f + fluctuation);
		}
		
		/**
		 *  @brief  ダメージランダム変化
		 *  @param  damage  ダメージ
		 *  @return ランダム変化したダメージ
		 */
		public static int calcDamageRandom(int damage)
		{
			// The scaled value is truncated toward zero.
			return damage = (int)(damage * calcDamageRandomRate());
		}
		
		/**
		 *  @brief  全体攻撃ダメージ計算
		 *  @param  allSamuraiAttack    侍の攻撃力合計
		 *  @param  level   攻撃のレベル
		 *  @param  defense 防御力
		 *  @return 全体攻撃ダメージ
		 */
		public static int calcFullAttackDamage(int allSamuraiAttack, int level, int defense)
		{
			int result  = allSamuraiAttack * BC.FullAttackParameter;

			// All integer math. Example: total attack 300 with FullAttackParameter 10 gives 3000;
			// level 5 with FullAttackX 10 adds 1500, giving 4500; defense 50 then gives 4500 / 150
			// = 30.
			result = (result  + result * level / BC.FullAttackX) / (defense + 100);

			return result;
		}
				
		/**
		 *  @brief スキルの対象となる侍か判定する
		 *  @param  data    行動用侍固有情報
		 *  @param  samurai 侍
		 *  @return true なら行動対象, false なら行動対象外
		 */
		public static bool checkTargetSamurai(cBaseSamuraiSkillData data, cSamurai samurai)
		{
			if(samurai == null)
			{
				return false;
			}
			
			// A None weapon type, element or sex in the skill data acts as a wildcard. Each set
			// field must match the samurai, and data must be non-null since its fields are read
			// directly.
			if(data.WeaponType != eWeaponType.None)
			{
				if(samurai.WeaponType != data.WeaponType)
				{
					return false;
				}
			}

			if(data.Element != eElement.None)
			{
				if(samurai.Element != data.Element)
				{
					return false;
				}
			}
			
			if(data.Sex != eSex.None)
			{
				if(samurai.Sex != data.Sex)
				{
					return false;
				}
			}
			
			return true;
		}
	}
}
