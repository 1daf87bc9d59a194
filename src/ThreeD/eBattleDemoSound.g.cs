namespace Samurai.ThreeD {
	// file = バトルデモ効果音種類定義

	public enum eBattleDemoSound {
		None = 0,
		Owner,
		Target,
	}
}
