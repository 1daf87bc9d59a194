namespace Samurai.App.Home {
	// file = ホーム.md
	// file = ゲーム更新内容.md
	
	public enum eHomeTrainingPhase {
		// 調教トップ
		Top = 0,
		// サムライ状態表示
		Status = 1,
		// サムライ選択画面
		CharaSelect = 2,
		// サムライ選択確定確認ダイアログ
		SelectConfirm = 3,
		// サムライ選択取り消し確認ダイアログ
		CancelConfirm = 4,
		// サムライ詳細
		SamuraiDetail = 5,
		// 帰還アニメーション
		ReturnAnim = 6,
		// 調教結果画面
		Result = 7,
		// 初回ボーナス
		GetBonus = 8,
		// ホーム画面に戻る
		Return = 9,
	}
}
