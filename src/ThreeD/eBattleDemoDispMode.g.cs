namespace Samurai.ThreeD {
	// file = バトルデモ表示オブジェクト種類定義

	public enum eBattleDemoDispMode {
		Owner,
		Target,
		OwnerAndTarget,
		All,
	}
}
