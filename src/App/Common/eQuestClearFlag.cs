namespace Samurai.App.Common {
	/// <summary>
	/// クエストフラグ.
	/// </summary>
	public enum eQuestClearFlag {
		None = 0,
		Unlock,
		Played,
		ClearLv1,
	}
}
