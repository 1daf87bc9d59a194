namespace Samurai {
namespace App {
namespace Common {
	/// <summary>
	/// スキル効果発動タイミング種別
	/// </summary>
	public enum eSkillTiming {
		/// <summary>
		/// Values are implicit and ordered, so reordering these timings changes each stored number.
		/// </summary>
		None,				//　タイミング未定義
		GemAppear,			// 妖石出現時
		StartQuest,			// クエスト開始直後
		StartBattle,			// バトル開始直後
		EndBattle,			// バトル終了時
		StartAction,		// バトル開始前アクション前
		HalfAction,			// アクション実行の中間
		EndAction,			// バトル終了後アクション後
		StartTurn,			// ターン開始時
		BattleResult,		// リザルト生成直前
		CheckStatus,		// ステータスによる効果判定
		CalcAction,			// アクション計算時
		ShowDirection,			// 演出表示開始時
		Max,
	}
}
}
}
