namespace Samurai.App.Common {
	/// <summary>
	/// ミッションのカテゴリ.
	/// </summary>
	public enum eMissionCategory {
		None = 0,
		Game,
		Daily,
		Event,
	}
}
