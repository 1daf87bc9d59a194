namespace Samurai.App.Home {
	// file = スロットのドラムボタン
	internal enum eHomeCasinoDrumButtonState {
		// ボタンを表示しない（Down固定）
		None,

		// ドラムが回転することができる状態
		Normal,

		// ライン数に達していないためドラムが回転できない状態
		Lock,

		// すでにドラムボタンが押されているため、回転しない
		Select,
	}
}
