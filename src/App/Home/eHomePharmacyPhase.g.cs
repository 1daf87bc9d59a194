namespace Samurai.App.Home {
	// file = ホーム.md
	// file = ゲーム更新内容.md
	
	public enum eHomePharmacyPhase {
		Top = 0,
		Compose = 1,
		MaterialInfo = 2,
		ItemInfo = 3,
		Invest = 4,
		ReEntry = 5,
		Return = 6,
	}
}
