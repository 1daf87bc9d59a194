namespace Samurai.App.Home {
	// file = サムライステータスコンポーネントの戻り値.md
	// プロジェクト名 = Samurai
	
	public enum eDetailResult {
		None = 0,
		ChangeSamuraiPrev = 1,
		ChangeSamuraiNext = 2,
	}
}
