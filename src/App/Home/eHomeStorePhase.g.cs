namespace Samurai.App.Home {
	// file = ホーム.md
	// file = ゲーム更新内容.md
	
	public enum eHomeStorePhase {
		Top = 0,
		Buy = 1,
		Update = 2,
		Return = 3,
	}
}
