namespace Samurai.App.Home {
	// file = ホーム.md
	// file = ゲーム更新内容.md

	public enum eHomeCasinoPhase {
		// １０１０カジノトップ
		Top,
		// ＣＧ画面
		Game,
		// ＣＧ画面の結果表示
		GameResult,
		// 所持メダル数表示（投資表示）
		Invest,
		// トップシーンへ遷移
		Boost,
		// トップシーン（ランクロックあり）へ遷移
		BoostRankLock,
		// ブースト画面の戻り値
		BoostResult,
		// ホームへ戻る
		Return,
		// カジノの状態をリセットしてホーム再入
		ReEntry,
	}
}
