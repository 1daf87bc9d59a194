namespace Samurai.App.Home {
	// file = ホーム.md
	// file = ゲーム更新内容.md

	public enum eHomeMedalStorePhase {
		// バザー更新時の更新演出
		Top,
		// アイテム詰め合わせ一覧
		Content,
		// 詰め合わせの購入
		Buy,
		// スミスへ戻る
		Back,
	}
}
