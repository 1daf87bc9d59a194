namespace Samurai.App.Common {
	/// <summary>
	/// クエストイベントの種別.
	/// </summary>
	public enum eQuestEventType {
		None = 0,
		Demo2D,
		Demo2Db,
	}
}
