namespace Samurai {
namespace App {
namespace Common {
	/// <summary>
	/// 侍スキルエフェクト種別
	/// </summary>
	public enum eSkillEffect {
		None,					// なし
		ShowChakra,				// チャクラを表示する
		BoostChakra,				// チャクラ量増加
		QuickAction,				// 先手必勝
		BoostAtk,				// 攻撃力上昇
		BoostMAtk,				// 魔力上昇
		BoostDef,				// 防御力上昇
		BoostMDef,				// 魔法防御力上昇
		BoostAgi,				// 素早さ上昇
		BoostLuck,				// 運上昇
		BoostCare,				// 心得上昇
		HealHp,					// HP回復
		MpEconomy,				// MP消費量減少
		BoostSword,				// 斬属性ダメージ上昇
		BoostAxe,				// 破属性ダメージ上昇
		BoostSpear,				// 突属性ダメージ上昇
		BoostBow,				// 弓属性ダメージ上昇
		BoostGun,				// 銃属性ダメージ上昇
		BoostStaff,				// 杖属性ダメージ上昇
		BoostMen,				// 漢上昇
		BoostWomen,				// 乙女上昇
		BoostPhysical,			// 物理攻撃ダメージ上昇
		BoostMagic,				// 魔法攻撃ダメージ上昇
		BoostSamuraiSkillRate,		// 侍スキル成功確率上昇
		BattleRewardNumber,		// 戦闘報酬数増加
		BattleRewardBoostExp,	// 戦闘報酬経験値増加
		CureConfuse,			// 混乱治療
		QuickActionMyself,			// 先手必勝【自分】
		ClearNegativeStatus,	// 異常ステータスを解除する
		SuccessHit,				// 物理攻撃命中判定に加算
		SuccessCritical,		// 会心撃発生率に加算
		SuccessNegativeStatus,	// ネガティブステータス確率に加算
		AvoidPhysical,			// 物理回避確率に加算
		AvoidMagic,				// 魔法回避確率に加算
		AvoidNegativeStatus,	// 状態異常回避率に加算
		BoostHealHP,			// 回復技増幅
		AddAllAttackCount,		// 参陣時が最もLOWの侍アクションに全体攻撃を追加
		/// <summary>
		/// Deprecated entries stay in place, because removing one would shift every later value by
		/// one.
		/// </summary>
		KunoichiPursuit,		// くのいち追撃(DEPCATED)
		LastmanStanding,		// 殿を務める(DEPCATED)
		UnderPhysicalDamage,	// 防御【物理】
		UnderMagicDamage,		// 防御【魔法】
		RecoveryDown,			// 相手の回復技効果減少
		BoostFaith,				// 信心パラメータ増加
		BoostSpAtk,				// 特魔攻上昇
		BoostSpDef,				// 特魔防上昇
		BoostSpMAtk,			// 特魔力上昇
		BoostSpMDef,			// 特魔防上昇
		BoostDamage,			// ダメージ増加
		UnderFireDamage,		// 火属性割合ダメージ減少
		UnderWaterDamage,		// 水属性割合ダメージ減少
		UnderThunderDamage,		// 雷属性割合ダメージ減少
		UnderWindDamage,		// 風属性割合ダメージ減少
		UnderLightDamage,		// 光属性割合ダメージ減少
		UnderDarkDamage,		// 闇属性割合ダメージ減少
		AvoidDown,				// 自分、あるいは相手の回避確率に加算
		BoostFireDamage,		// 火属性ダメージ増加
		BoostWaterDamage,		// 水属性ダメージ増加
		BoostThunderDamage,		// 雷属性ダメージ増加
		BoostWindDamage,		// 風属性ダメージ増加
		BoostLightDamage,		// 光属性ダメージ増加
		BoostDarkDamage,		// 闇属性ダメージ増加
		AvoidPhysicalAndMagic,	// 侍召喚による自動回避の確率に加算
		AvoidAgainstAction,		// 被行動回避確率に加算
		UnderDamage,	// 特定属性へのダメージを割合で減算
		/// <summary>
		/// Values follow declaration order, so a new effect goes right before Max; inserting it
		/// earlier renumbers the effects after it.
		/// </summary>
		ReduceCP,		// CP削減
		/// <summary>
		/// Max is the count of effects and moves up by one with each entry added above it.
		/// </summary>
		Max,
	}
}
}
}
