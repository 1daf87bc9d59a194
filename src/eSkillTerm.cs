using UnityEngine;

namespace Samurai {
namespace App {
namespace Common {
	/// <summary>
	/// スキル効果範囲種別
	/// </summary>
	public enum eSkillTerm {
		/// <summary>
		/// Entries are numbered by position, so No001 is 1 and No036 is 36, matching their names.
		/// </summary>
		None,	// 効果範囲指定なし
		No001,	// 職業補正
		No002,	// 属性補正
		No003,	// 武器属性補正
		No004,	// 性別補正
		No005,	// 状態異常判定
		No006,	// 戦闘中職業補正
		No007,	// 侍ランクによる職業補正
		No008,	// 敵距離によるダメージ
		No009,	// 味方距離によるダメージ
		No010,	// 味方プレイヤー人数
		No011,	// 敵プレイヤー人数
		No012,	// 残りいすの数
		No013,	// 残りいすの数 #2
		No014,	// 季節ボーナス発動エフェクト
		No015,	// 月ボーナス発動エフェクト
		No016,	// 属性相性変更
		No017,	// 技属性判定
		No018,	// 技術判定
		No019,	// チャクラ属性判定
		No020,	// チャクラ属性判断#2
		No021,	// チャクラ属性が有/無
		No022,	// 侍ランク判定
		No023,	// 技術数
		No024,	// ターン数
		No025,	// 撤退ポイント
		No026,	// 陣参加回数
		No027,	// 勝利指定属性
		No028,	// ボスゲージ指定属性
		No029,	// 撃破数指定属性
		No030,	// HP割合
		No031,	// 乱数指定値損失割合
		No032,	// 消費CP
		No033,	// ガッツを指定回数回避した回数
		No034,	// バランサー
		No035,	// ランダム
		No036,	// 条件查
		/// <summary>
		/// Max is 37 here, one past No036, and stays the count only if new terms go above it.
		/// </summary>
		Max,
	}
}
}
}
