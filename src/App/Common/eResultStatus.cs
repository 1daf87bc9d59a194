namespace Samurai.App.Common {
	/// <summary>
	/// クエスト・バトルの結果.
	/// </summary>
	public enum eResultStatus {
		None = 0,
		Win,
		Lose,
		Escape,
	}
}
