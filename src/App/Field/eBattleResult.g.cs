namespace Samurai.App.Field {
	// プロジェクト名 = Samurai

	public enum eBattleResult {
		None = 0,
		Win = 1,
		Lose = 2,
		Draw = 3,
		Escape = 4,
	}
}
