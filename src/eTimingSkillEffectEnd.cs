namespace Samurai {
namespace App {
namespace Common {
	/// <summary>
	/// 侍スキルエフェクトの効果時間種別
	/// </summary>
	public enum eTimingSkillEffectEnd {
		None,					// なし
		OneShot,				// 実行時のみ
		EndAction,				// 「アクション実行」の終了時
		EndActorTurn,			// 「行動パーティ」の次の行動まで
		EndEffectSamuraiTurn,	// タイミングを指定した場合:設定したタイミングパーティの次の行動まで
		/// <summary>
		/// The name says turn, but per its comment the effect lasts until the quest ends.
		/// </summary>
		EndTurn,				// クエスト終了まで
		/// <summary>
		/// Max is 6 and marks the end; new durations go above it.
		/// </summary>
		Max,					// 最大数
	}
}
}
}
